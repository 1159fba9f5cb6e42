/*
 * Downloads a file asynchronously with WebClient, going through the Windows system proxy when the
 * registry shows one is enabled. On a proxy 407 response it retries once, using credentials polled
 * from RPCSettings.ini. FileDownloader must run first to create the client and hook its progress
 * and completion events, and DownloadFile then stores the URL and path that the completion handler
 * passes to HandleWebException. FetchConfiguredProxyDetails reads the registry through
 * ReadFromRegistry and GetProxyIPFromRegistry and mirrors the result into the settings file, which
 * GenerateLocalProxyUrl reads back as a URL. PredefinedGlobalEvents builds named event strings
 * from a prefix the settings file may override, and ProductInfo holds static product settings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Timers;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Security.Principal;
using System.Collections.Concurrent;
using System.Windows.Threading;
using System.Web.Script.Serialization;
using System.Diagnostics.Eventing.Reader;
using System.Dynamic;
using System.Web;
using System.IO.Compression;
using System.Net.NetworkInformation;

using System.Net.Sockets;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace RPCDownloader
{
    public class RemotePCMainUI : Window
    {
        /// <summary>
        /// Created only by FileDownloader. Every other method here uses it without a null check, so
        /// FileDownloader has to run first.
        /// </summary>
        private WebClient client;
        /// <summary>
        /// Set only when DownloadFile finds a proxy enabled and never cleared afterwards, so it
        /// keeps the proxy object and any credentials from an earlier download on this instance.
        /// </summary>
        private IWebProxy proxy;
        private bool isRetrying = false;
        /// <summary>
        /// Stored here because the completion event args carry no URL or path, and
        /// HandleDownloadCompleted needs both to start the retry.
        /// </summary>
        private string downloadUrl;
        private string downloadPath;

        /// <summary>
        /// Must run before DownloadFile. Calling it again replaces the client, but a download still
        /// running on the old client keeps reporting here through that client's handlers.
        /// </summary>
        public void FileDownloader()
        {
            client = new WebClient();
            client.DownloadProgressChanged += DownloadProgressChanged;
            client.DownloadFileCompleted += HandleDownloadCompleted;
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Writes one log line per progress event. For example, 42 gives "Download File [42%
            // ]".
            Log.WriteErrorLog("Download File [" + e.ProgressPercentage.ToString() + "% ]");
        }

        public void DownloadFile(string fileUrl, string destinationPath)
        {
            try
            {
                // The URL, path and cleared flag are set before anything can fail, so a 407 on
                // this download gets its own credential retry against these values.
                downloadUrl = fileUrl;
                downloadPath = destinationPath;
                isRetrying = false;
                Uri uri = new Uri(fileUrl);

                // Besides deciding, this call rewrites the proxy entries in the settings file.
                // When it returns false, client.Proxy is left as it was, so a proxy set by an
                // earlier call stays on the client.
                if (FetchConfiguredProxyDetails())
                {
                    // The system proxy is used here, not the host and port that
                    // FetchConfiguredProxyDetails just wrote to the settings file.
                    proxy = WebRequest.GetSystemWebProxy();
                    client.Proxy = proxy;
                }

                // Returns at once. Success or failure, a 407 included, arrives later through
                // HandleDownloadCompleted, so the catch below only sees errors raised while the
                // download is starting.
                client.DownloadFileAsync(uri, destinationPath);
            }
            catch (WebException webEx)
            {
                // Only WebException is caught here. Any other exception, such as a
                // UriFormatException from a malformed URL, reaches the caller.
                HandleWebException(webEx, fileUrl, destinationPath);
            }
        }

        private void HandleWebException(WebException ex, string fileUrl, string destinationPath)
        {
            // A WebException with no HTTP response, such as a connection failure, has no status
            // code and ends in the plain "Download failed" log.
            HttpWebResponse response = ex.Response as HttpWebResponse;
            if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                // isRetrying is cleared by each new DownloadFile, so each download gets one
                // credential retry. A 407 on the retry itself is logged as a failure.
                if (!isRetrying)
                {
                    isRetrying = true;
                    // The loop reads the same username and password entries that
                    // FetchConfiguredProxyDetails blanks when it finds no proxy. After such a
                    // check it can only succeed if they are written again during the wait.
                    IniFile ini = new IniFile("RPCSettings.ini");
                    int retryCount = 0;
                    // Polls once a second. As retryCount goes from 0 to 60, the entries are read
                    // 61 times with 60 one-second sleeps between reads, about a minute, before
                    // giving up.
                    while (true)
                    {
                        string username = ini.Read("username", "Proxy Settings");
                        string password = ini.Read("password", "Proxy Settings");

                        // Both values must be non-empty. A username with an empty password keeps
                        // the loop waiting.
                        if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                        {
                            NetworkCredential credentials = new NetworkCredential(username, password);
                            // proxy is set only when DownloadFile found a proxy enabled; else the
                            // client's default proxy answered the 407. It gets the saved
                            // credentials and is reassigned to the client.
                            proxy = proxy ?? client.Proxy;
                            proxy.Credentials = credentials;
                            client.Proxy = proxy;
                            // The retry runs on the same client with the same handlers, so its
                            // result is reported through HandleDownloadCompleted just like the
                            // first attempt.
                            client.DownloadFileAsync(new Uri(fileUrl), destinationPath);
                            return;
                        }
                        if (retryCount >= 60)
                        {
                            break;
                        }
                        // Blocks the calling thread for up to a minute; the completion event
                        // hands this to a pool thread, so the window stays responsive.
                        Thread.Sleep(1000);
                        retryCount++;
                    }
                    // Nothing further is tried after the wait. isRetrying stays true until the
                    // next DownloadFile, so a later 407 for this download goes to the rejection
                    // log.
                    Log.WriteErrorLog("retry count exceeded, coming out from retry");
                }
                else
                {
                    Log.WriteErrorLog("Download failed: proxy authentication rejected");
                }
            }
            else
            {
                Log.WriteErrorLog("Download failed");
            }
        }

        private void HandleDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Only a WebException carrying an HTTP 407 response is retried. Every other error
                // is logged with its full exception text, and the handlers stay attached.
                WebException ex = e.Error as WebException;
                if (ex != null)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        // A 407 goes to the retry path, which reuses the URL and path stored by
                        // DownloadFile, on a pool thread because it may wait for credentials.
                        ThreadPool.QueueUserWorkItem(state => HandleWebException(ex, downloadUrl, downloadPath));
                        return;
                    }
                }
                Log.WriteErrorLog("Download failed: [" + e.Error.ToString() + "]");
            }
            else
            {
                // Handlers are removed only after success. After that this client raises no more
                // events here, so a later download needs FileDownloader again to have its progress
                // and completion handled.
                if (sender is WebClient)
                {
                    (sender as WebClient).DownloadProgressChanged -= DownloadProgressChanged;
                    (sender as WebClient).DownloadFileCompleted -= HandleDownloadCompleted;
                }
            }
        }

        /// <summary>
        /// Decides whether a proxy is in use from the ProxyEnable value, trying HKCU first and then
        /// HKLM, and from the ProxyServer address. It records the host and port in the settings
        /// file, and when no proxy is found it clears every proxy entry there, saved credentials
        /// included. Any exception counts as no proxy.
        /// </summary>
        public bool FetchConfiguredProxyDetails()
        {
            // Starts true, so any path that never sets it false reports a proxy. Examples are a
            // negative ProxyEnable value, which matches neither comparison below, and an address
            // containing "http".
            bool isProxy = true;
            IniFile ini = new IniFile("RPCSettings.ini");

            try
            {
                object proxyStatus = ReadFromRegistry("HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyEnable");
                if (proxyStatus == null)
                {
                    proxyStatus = ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyEnable");
                }

                if (proxyStatus != null)
                {
                    // The value is converted through its text, so a DWORD 1 gives 1. A text value
                    // that is not a number throws FormatException and the catch treats it as no
                    // proxy.
                    if (Convert.ToInt32(proxyStatus.ToString()) == 0)
                    {
                        isProxy = false;
                    }
                    else if (Convert.ToInt32(proxyStatus.ToString()) > 0)
                    {
                        // GetProxyIPFromRegistry checks only HKCU, and only when ProxyEnable there
                        // is exactly 1. So a value found only in HKLM, or an HKCU value of 2,
                        // gives an empty address and counts as no proxy. A missing ProxyServer
                        // comes back null, which throws on Trim and ends in the catch.
                        string proxyAddress = GetProxyIPFromRegistry();

                        if (proxyAddress.Trim() == "")
                        {
                            isProxy = false;
                        }
                        else
                        {
                            // Addresses containing "http" are not saved to the settings file but
                            // still count as a proxy.
                            if (!proxyAddress.Contains("http"))
                            {
                                string proxyIp = string.Empty;
                                string proxyPort = string.Empty;
                                string[] temp = proxyAddress.Split(':');
                                proxyIp = temp[0];
                                proxyPort = temp.Length > 1 ? temp[1] : string.Empty;

                                if (!string.IsNullOrEmpty(proxyIp) && !string.IsNullOrEmpty(proxyPort))
                                {
                                    ini.Write("proxyip", proxyIp, "Proxy Settings");
                                    ini.Write("proxyport", proxyPort, "Proxy Settings");
                                    ini.Write("proxytype", "1", "Proxy Settings");
                                }
                            }
                        }
                    }
                }
                else
                {
                    isProxy = false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ GetProxyFromIE : " + ex.ToString());
                isProxy = false;
            }
            // Runs for every false outcome, a caught exception included, so credentials saved
            // earlier are blanked along with the host and port.
            if (!isProxy)
            {
                ini.Write("proxyip", "", "Proxy Settings");
                ini.Write("proxyport", "", "Proxy Settings");
                ini.Write("proxytype", "0", "Proxy Settings");
                ini.Write("username", "", "Proxy Settings");
                ini.Write("password", "", "Proxy Settings");
                ini.Write("IsProxyCredentialsEnabled", "false", "Proxy Settings");
            }
            return isProxy;
        }

        public string GenerateLocalProxyUrl()
        {
            string proxyUrl = string.Empty;
            string proxyIp = string.Empty;
            string proxyPort = string.Empty;

            IniFile ini = new IniFile("RPCSettings.ini");
            proxyIp = ini.Read("proxyip", "Proxy Settings");
            proxyPort = ini.Read("proxyport", "Proxy Settings");

            if (!string.IsNullOrEmpty(proxyIp))
            {
                proxyUrl = "http://" + proxyIp + ":" + proxyPort;
            }

            return proxyUrl;
        }

        /// <summary>
        /// Returns the raw value object: an int for a DWORD and a string for text. It returns null
        /// when the hive name is not one of the five handled, when the key or value is absent, or
        /// when anything throws. Hive names are matched case-insensitively through ToUpper.
        /// </summary>
        public static object ReadFromRegistry(string strPredefinedKey, string strKeyName, string strValueName)
        {
            //this function reads a value from a specified key
            Object objValueData = null;
            RegistryKey objRegistryKey = null;

            try
            {
                //-- ensure format of arguements
                char[] charsToTrim = { '\\' };
                // Backslashes are trimmed from both ends of every argument. For example,
                // "\Software\X\" becomes "Software\X".
                strPredefinedKey = strPredefinedKey.Trim(charsToTrim);
                strKeyName = strKeyName.Trim(charsToTrim);
                strValueName = strValueName.Trim(charsToTrim);

                //-- open the specified registry key
                if (strPredefinedKey.ToUpper() == "HKEY_CURRENT_USER") //-- HKEY_CURRENT_USER
                {
                    objRegistryKey = Registry.CurrentUser;
                }
                else if (strPredefinedKey.ToUpper() == "HKEY_LOCAL_MACHINE") //-- HKEY_LOCAL_MACHINE
                {
                    objRegistryKey = Registry.LocalMachine;
                }
                else if (strPredefinedKey.ToUpper() == "HKEY_CLASSES_ROOT") //-- HKEY_CLASSES_ROOT
                {
                    objRegistryKey = Registry.ClassesRoot;
                }
                else if (strPredefinedKey.ToUpper() == "HKEY_USERS") //-- HKEY_USERS
                {
                    objRegistryKey = Registry.Users;
                }
                else if (strPredefinedKey.ToUpper() == "HKEY_CURRENT_CONFIG") //-- HKEY_CURRENT_CONFIG
                {
                    objRegistryKey = Registry.CurrentConfig;
                }
                else
                {
                    return null;
                }

                // OpenSubKey without a writable flag opens the key read-only, and a missing key
                // gives null rather than an exception.
                RegistryKey oSubKey = objRegistryKey.OpenSubKey(strKeyName);

                // -- if the KeyName exists
                if (oSubKey != null)
                {
                    // With null as the default, callers cannot tell an absent value from an absent
                    // key.
                    objValueData = oSubKey.GetValue(strValueName, null);
                    oSubKey.Close();
                    oSubKey = null;
                }

                if (objRegistryKey != null)
                {
                    objRegistryKey.Close();
                    objRegistryKey = null;
                }

                return objValueData;
            }
            catch (Exception)
            {
                if (objRegistryKey != null)
                {
                    objRegistryKey.Close();
                    objRegistryKey = null;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns ProxyServer from HKCU only when ProxyEnable there is stored as an int equal to
        /// 1, and an empty string otherwise. Errors are logged and also give an empty string.
        /// </summary>
        public string GetProxyIPFromRegistry()
        {
            string proxyUrl = string.Empty;
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                {
                    if (registryKey != null)
                    {
                        object proxyEnable = registryKey.GetValue("ProxyEnable");
                        object proxyServer = registryKey.GetValue("ProxyServer");

                        // The is-int test requires a DWORD. A value stored as text fails it even
                        // if it reads "1".
                        if (proxyEnable is int)
                        {
                            int enableProxy = (int)proxyEnable;

                            if (enableProxy == 1)
                            {
                                // The as-cast gives null when ProxyServer is missing or not a
                                // string, so callers can receive null instead of an empty string.
                                proxyUrl = proxyServer as string;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ GPR [" + ex.ToString() + "]");
            }

            return proxyUrl;
        }
    }

    /// <summary>
    /// Supplies name strings in the Windows Global\ kernel-object namespace, most of them built
    /// from PrefixForGlobalEvents and served through a single lazily created instance.
    /// </summary>
    internal class PredefinedGlobalEvents
    {
        /// <summary>
        /// Instance field initialisers read PrefixForGlobalEvents and Environment.UserName when the
        /// instance is built, so ReadGlobalEventPrefix must run before the first GetInstance for a
        /// configured prefix to apply. With the default prefix and a user named user1, this gives
        /// "Global\RPCRPCOpenuser1".
        /// </summary>
        public string EVENT_OPEN_SUITE = "Global\\" + PrefixForGlobalEvents +
                       "RPCOpen" + Environment.UserName;

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists.
        /// The second test inside the lock stops two threads that both saw null from building two
        /// instances.
        /// </summary>
        public static PredefinedGlobalEvents GetInstance
        {
            get
            {
                if (instance == null)
                    lock (_lockPredefinedGlobalEventsObject)
                    {
                        if (instance == null)
                        {
                            instance = new PredefinedGlobalEvents();
                        }
                    }
                return instance;
            }
        }

        /// <summary>
        /// Changes only the static prefix, and an empty result keeps the current one. An instance
        /// already built keeps the names it computed, while the GET_ methods use the new prefix on
        /// their next call.
        /// </summary>
        public static void ReadGlobalEventPrefix()
        {
            IniFile ini = new IniFile("RPCSettings.ini");
            string str = ini.Read("EventPrefix", "General Settings");
            Log.WriteErrorLog("eventPrefix : " + str);
            if (!string.IsNullOrEmpty(str))
            {
                PrefixForGlobalEvents = str;
            }
        }

        /// <summary>
        /// Built on every call from the current prefix. Machine "PC1" with prefix "RPC" gives
        /// "Global\RPCPC1CancelEvent".
        /// </summary>
        public String GET_EVENT_CANCEL_TO_VIEWERHOSTKEYPOPUP(string machineName)
        {
            return "Global\\" + PrefixForGlobalEvents + machineName +
                "CancelEvent";
        }
        /// <summary>
        /// Here the machine name comes first, followed by an underscore. "PC1" gives
        /// "Global\PC1_RPCDrawEvent".
        /// </summary>
        public String GET_EVENT_WHITEBOARD_DRAW_TO_COREVIEWER(string machineName)
        {
            return ("Global\\" + machineName + "_" + PrefixForGlobalEvents + "DrawEvent");
        }

        public String GET_EVENT_PRINT_SCREEN_TO_COREVIEWER(string machineID)
        {
            return ("Global\\" + machineID + "_" + PrefixForGlobalEvents + "PrintScreen");
        }

        /// <summary>
        /// The split literals are simply joined, giving "Global\RPCLogoutforcertError" with the
        /// default prefix. Only the joined text matters.
        /// </summary>
        public string EVENT_LOGOUT_FOR_CERT_ERROR = "Global\\" + PrefixForGlobalEvents +
   "Logoutforcert" + "Error";
        public string EVENT_LOGOUT_FOR_IP_BLOCKED = "Global\\" + PrefixForGlobalEvents +
        "Logoutforip" + "blocked";
        public string EVENT_REFRESH_ACCESSED_HOST_UI = "Global\\" + PrefixForGlobalEvents +
                                                        "AccessedHostUI" + "Event";
        public string EVENT_IP_WHITE_LIST = "Global\\" + PrefixForGlobalEvents +
                                                        "IPWhiteList" + "Event";
        public string EVENT_CHANGE_DRAK_LIGHT_THEME = "Global\\" + PrefixForGlobalEvents +
                                                        "ChangeT" + "heme";
        public string EVENT_RESTART_FULLSUITE_UI_TO_VIEWERSERVICE = "Global\\" + PrefixForGlobalEvents +
                                                                        "Restart" + "UI";
        public string EVENT_RESTART_VIEWERONLY_UI_TO_VIEWERSERVICE = "Global\\" + PrefixForGlobalEvents +
                                                                        "Restart" + "ViewerUI";
        public String EVENT_CONNECTING_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "Connecting";
        public String EVENT_AUTHENTICATING_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "Authenticating";
        public String EVENT_AUTHENTICATED_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "Authenticated";
        public String EVENT_WAITING_FOR_PERMISSION_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "WaitingforthePermission";
        public String EVENT_WAITING_FOR_DECLINE_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "WaitingfortheDecline";
        public String EVENT_AUTHENTICATION_CANCELLED_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "AuthenticationCancelled";
        public String EVENT_CLOSE_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "CloseShortut";
        public String EVENT_NO_HOST_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "NoHost";
        public String EVENT_CONNECTION_IN_PROGRESS_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "ConnectionInProgress";
        public String EVENT_FT_BLOCKED_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "FTBlocked";
        public String EVENT_CONNECTION_EXIST_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "Connectionexist";
        public String EVENT_CONCURRENT_DISABLE_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "ConcurrentDisable";
        public String EVENT_OFFLINE_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "OfflineShortcut";
        public String EVENT_POPUP_WINDOWS_HIDE_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "PopupWindowHide";
        public String EVENT_HOST_NOT_IN_LOGGED_IN_ACCOUNT_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "HostNotInLoggedInAccount";
        public String EVENT_START_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "StartShortcut";
        public String EVENT_CONNECTION_DENIED_TO_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "ConnectionDenied";
        public String EVENT_START_CONNECTING_FROM_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "StartConnecting";
        public String EVENT_CANCEL_CONNECTION_FROM_SHORTCUT = "Global\\" + PrefixForGlobalEvents + "CancelConnection";

        public String EVENT_BHS_DRIVER_OPERATION_DONE_FROM_VIEWERHOSTKEYPOPUP = "Global\\" + PrefixForGlobalEvents + "BlankHostDriverOperationDone";

        /// <summary>
        /// These two ignore the prefix and end in an underscore, so they stay the same whatever
        /// ReadGlobalEventPrefix loads.
        /// </summary>
        public String EVENT_EXIT_ABORT_TO_CODEC_ENGINE_VIEWER = "Global\\ExitCodecAbort_viewer_";
        public String EVENT_EXIT_ABNORMAL_TO_CODEC_ENGINE_VIEWER = "Global\\ExitCodecAbnormal_viewer_";

        /// <summary>
        /// Ends with a hyphen: "Global\RPC-Chat-Close-" with the default prefix.
        /// </summary>
        public String EVENT_CLOSE_TO_CODE_CHAT = "Global\\" + PrefixForGlobalEvents + "-Chat-Close-";

        public String EVENT_UPDATE_FLAG12_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "UpdateDeployPackageEvent";
        public String EVENT_RENAME_HOST_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "RenameHost";
        public String EVENT_REMOTE_REBOOT_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "RemoteRebootEvent";
        public String EVENT_REMOVE_HOST_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "RemoveHost";
        public String EVENT_MACHINE_REMOVED_FROM_VIEWER_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "MachineRemovedFromViewer";
        public String EVENT_CHANGE_SELF_PK_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "ChangeSelfPKey";
        public String EVENT_MESSAGETO_HOST_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "MessageToHost";
        public String EVENT_END_INSESSION_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "EndInSession";
        public String EVENT_START1_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "StartEvent1";
        public String EVENT_GROUP_INFO_UPDATE_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "GroupInfoUpdate";
        public String EVENT_CHAT_OPEN_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "ChatOpenFromHost";
        public String EVENT_CLOSE_CONNECTION_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "CloseConnection";
        public String EVENT_ALLOW_WIN_AUTH_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "AllowWindowAuthEventforService";
        public String EVENT_BHS_INSTALL_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "BlankHostScreenInstall";
        public String EVENT_BHS_UNINSTALL_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "BlankHostScreenUninstall";
        public String EVENT_PRINTER_INSTALL_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "PrinterInstall";
        public String EVENT_PRINTER_UNINSTALL_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "PrinterUnInstall";

        public String EVENT_WOL_UPDATE_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "WolUpdate";
        public String EVENT_WOL_VIA_SUITE_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "WOLviasuite";
        public String EVENT_PROXY_CHANGE_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "ProxyChangeMessageToHost";
        public String EVENT_FORCE_RESTART_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "ForceServiceRestart";

        public String EVENT_VIDEO_CHAT_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "VideoChatToHost";
        public String EVENT_INSTANT_END_INSESSION_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "InstantEndInSession";
        public String EVENT_IP_ADDRESS_REFRESH_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "IPAddressRefresh";

        public String EVENT_BRIVEDOR360_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "BriveDor360";
        public String EVENT_BRIVEDOR360TRAY_TO_SERVICE = "Global\\" + PrefixForGlobalEvents + "BriveDor360Tray";

        public String EVENT_POLICY_SETTING_COMPUTER_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "PolicySettingComputer";
        public String EVENT_POLICY_SETTING_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "PolicySetting";
        public String EVENT_DELTE_POLICY_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "DeletePolicy";

        /// <summary>
        /// The prefix follows a fixed "WH_" here, giving "Global\WH_RPCWhiteboardToolEvent".
        /// </summary>
        public String EVENT_WHITEBOARD_FROM_SERVICE = "Global\\WH_" + PrefixForGlobalEvents + "WhiteboardToolEvent";
        public String EVENT_REMOVE_HOST_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "RemoveMail";
        public String EVENT_DASHBOARD_REMOVE_HOST_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "HostDashBoardRemoved";
        public String EVENT_CONNECTED_VIEWERS_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "MultipleConnSend";
        public String EVENT_ERROR_REPORT_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "ErrorReport";
        public String EVENT_CODEC_REFRESH_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "CodecRefreshFromService";
        public String EVENT_PROXY_LANTENCY_UPDATE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "ProxyLatencyUpdate";
        public String EVENT_SHOW_CONFIGURE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "ShowConfigureEvent";
        public String EVENT_STICKY_NOTE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "LeaveNote";
        public String EVENT_FULL_REFRESH_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "Refresh";
        public String EVENT_INC_REFRESH_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "IncRefreshSuite";
        public String EVENT_MACHINE_REMOVED_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "MachineRemoved";
        public String EVENT_GROUP_UPDATE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "GroupUpdateRefresh";
        /// <summary>
        /// An underscore follows the prefix, giving "Global\RPC_fileVaultError".
        /// </summary>
        public String EVENT_FILE_VAULT_ERROR_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "_fileVaultError";
        public String EVENT_ALLOW_WINDOWS_LOGIN_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "AllowWindowsLogin";
        public String EVENT_BLOCK_WINDOWS_LOGIN_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "BlockWindowsLogin";
        public String EVENT_WEB_COMPUTER_SETTINGS_CHANGED_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "WebComputerSettingsChanged";
        public String EVENT_ACCOUNT_UPGRADED_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "AccountUpgraded";
        public String EVENT_ACCOUNT_STATUS_CHANGE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "AccountStatusChange";
        public String EVENT_LAUNCH_VIDEO_CHAT_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "VideoChatFromHost";
        public String EVENT_SAVE_WB_MOBILE_IMAGE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "SaveWhiteboardImageMobile";
        public String EVENT_ACCOUNT_UPGRADE_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "AccountUpgrade";
        public String EVENT_AUDIO_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "AudioEvent";
        public String EVENT_CANCEL_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "Cancel";
        public String EVENT_CLOUD_BACKUP_DETAILS_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "_cloud_backup_details";
        public String EVENT_HOST_REMOVED_ANALYTICS_FROM_SERVICE = "Global\\" + PrefixForGlobalEvents + "HostRemovedAnalytics";

        public String EVENT_OPERATION_DONE_FROM_PRINTER_DOWNLOADER = "Global\\" + PrefixForGlobalEvents + "PrinterDriverOperationDone";

        /// <summary>
        /// Static fields are initialised before any instance exists, so the lock object and prefix
        /// are ready when GetInstance first runs.
        /// </summary>
        private static object _lockPredefinedGlobalEventsObject = new object();
        private static PredefinedGlobalEvents instance = null;

        /// <summary>
        /// Defaults to "RPC" and is replaced by ReadGlobalEventPrefix when the settings file gives
        /// a non-empty value.
        /// </summary>
        public static string PrefixForGlobalEvents = "RPC";
    }

    /// <summary>
    /// Process-wide product settings kept in public static fields that any code may reassign.
    /// </summary>
    public static class ProductInfo
    {
        public static ProductTypeEnum ProductType = ProductTypeEnum.RemotePC;
        public static SetupTypeEnum SetupType = SetupTypeEnum.FullSuite;
        public static string ImagePrefix = "RPC";
        public static string Name = "RemotePC";

        /// <summary>
        /// Computed on each read from ProductType, so reassigning ProductType changes Prefix at
        /// once. ImagePrefix and Name are separate fields and do not follow it.
        /// </summary>
        public static string Prefix
        {
            get { return GetPrefix(); }
        }

        /// <summary>
        /// RemoteDesktop maps to "RD", and RemotePC and any other value map to "RPC".
        /// </summary>
        private static string GetPrefix()
        {
            if (ProductType == ProductTypeEnum.RemotePC)
                return "RPC";
            if (ProductType == ProductTypeEnum.RemoteDesktop)
                return "RD";
            else
                return "RPC";
        }
        
    }

}
