/*
 * Runs one maintenance task per launch, chosen by flags on App, from the window's constructor: it
 * installs runtimes, checks and restarts services, launches user interfaces, installs or removes
 * add-ons, or starts an auto-update check. The dispatcher is an if/else-if chain, so the first
 * true flag decides the task, and most branches end the process with Environment.Exit once their
 * work is done. Settings are read from and written to RPCSettings.ini through IniFile. These keys
 * act as state shared with other processes, and named events and the desktop-user launcher are
 * also used to work with other processes. Process ids from command runs are collected in
 * ProcessIDList so later steps can kill those processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.ServiceProcess;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Net.Sockets;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using RPCDownloader.Properties;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Reflection;
using System.Security.Cryptography;
using System.Linq.Expressions;
namespace RPCDownloader
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Public prefix string kept on the window. Nothing in this constructor reads it.
        /// </summary>
        public string AGENT = "RemotePC Windows:";
        /// <summary>
        /// Empty at construction. None of these path and name fields is assigned in the
        /// constructor.
        /// </summary>
        private string DownloadURL = string.Empty;
        private string exeName = string.Empty;
        private string WebViewExeName = string.Empty;
        public string dllPath = string.Empty;
        public string dllDestPath = string.Empty;
        /// <summary>
        /// Expected file names grouped by subfolder. The empty-string key stands for the base
        /// folder, and "Tools" and "Resources" are subfolders under it. A name can appear more than
        /// once in a list, so a count of the list is not a count of distinct files.
        /// </summary>
        public Dictionary<string, List<string>> RpcAppFolderStructure = new Dictionary<string, List<string>>()
        {
            {"", new List<string>{"HardwareMonitorUtility.exe",
            "RPCCodecEngine.exe",
            "avcodec-60.dll",
            "avformat-60.dll",
            "avutil-58.dll",
            "libx264-164.dll",
            "libx265.dll",
            "avformat-60.dll",
            "swscale-7.dll",
            "Mp4RecordDll.dll",
            "avformat-60.dll"
            } },
            { "Tools", new List<string>{"RPCChat.exe",
                "RpcAccessNotifier.exe",
                "RpcAccessPermissionNotifier.exe",
                 "BouncyCastle.Crypto.dll",
                 "Typography.OpenFont.dll",
} } ,
            { "Resources", new List<string>{"bg.dll",
              "cs.dll",
              "da.dll",
              "de.dll",
              "el.dll",
              "it.dll",
              "pt-br.dll",

} }

        };
        /// <summary>
        /// A second file map with the same shape as the first, keyed by subfolder with "" for the
        /// base folder. It holds a single base-folder list of three DLL names.
        /// </summary>
        public Dictionary<string, List<string>> ZipFolderStructure = new Dictionary<string, List<string>>()
        {
            {"",new List<string>{"avcodec-59.dll",
"avfilter-8.dll",
"avformat-59.dll"} },

        };
        public int HTTPTIMEOUT = 12000;
        /// <summary>
        /// Ids of the processes started by ExecuteCommand, killed and cleared once their work is done.
        /// </summary>
        private List<int> ProcessIDList = new List<int>();
        /// <summary>
        /// A single static Random shared by every MainWindow instance. Nothing in the constructor
        /// uses it.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// Shell change event id for "file associations changed". It is passed to SHChangeNotify in
        /// the tray-refresh branch.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x08000000;

        /// <summary>
        /// Win32 shell notification import. Item pointers are passed as IntPtr so IntPtr.Zero can
        /// be sent when there are no items.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Redraws the element while long work holds the UI thread, by running an empty action at
        /// Render priority on its dispatcher.
        /// </summary>
        private void Refresh(UIElement uiElement)
        {
            // Dispatcher.Invoke is synchronous. The call returns only when the dispatcher reaches
            // this empty Render-priority item, so pending rendering work gets a chance to run
            // before long work continues.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }
        /// <summary>
        /// All of the window's work happens here and not in event handlers. A branch that calls
        /// Environment.Exit never lets the window reach its message loop, while branches that only
        /// start threads or downloads leave the window alive for them.
        /// </summary>
        public MainWindow()
        {
            // Local helper for the service-monitor branch. It starts the background utility with a
            // single argument, "rpcapp" or "zip", naming the component to repair.
            void LaunchBSUtility(string argument)
            {
                try
                {
                    // The exe name comes from the product-type mapping and the folder is the
                    // directory of the running assembly. For example, a name "X" and folder
                    // "C:\App\" give C:\App\X.exe.
                    string utilityExe = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.BackgroundUtility) + ".exe";
                    string utilityFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
                    string utilityPath = Path.Combine(utilityFolder, utilityExe);
                    // Because of short-circuit evaluation, RunAsDesktopUser is only tried when the
                    // file exists. Any return other than 1 counts as failure and leads to a direct
                    // Process.Start under the current account. A missing file launches nothing and
                    // logs nothing.
                    if (File.Exists(utilityPath) && DesktopUser.RunAsDesktopUser(utilityExe, argument, utilityFolder) != 1)
                    {
                        Process.Start(new ProcessStartInfo(utilityPath, argument));
                        Log.WriteErrorLog("BSUtility desktopuser failed, so launching BSUtility as process for " + argument);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so a failed utility launch never stops
                    // the service-monitor branch from updating the other status keys and exiting.
                    Log.WriteErrorLog(string.Format("Ex @ BSUtility launch [{0}]", ex));
                }
            }
            // InitializeComponent must run before the named elements such as HelpDeskProductLogo
            // and Information are touched below. Otherwise those references are null.
            InitializeComponent();
            // A fixed one-second pause on the thread that builds the window. It runs before any
            // branch is chosen.
            System.Threading.Thread.Sleep(1000);
            try
            {
                // Exactly one of the two logos is shown. Any product name other than the HelpDesk
                // value gets the RPC logo.
                if (App.strProductname == "HelpDesk")
                {
                    HelpDeskProductLogo.Visibility = Visibility.Visible;
                    RPCProductLogo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    HelpDeskProductLogo.Visibility = Visibility.Collapsed;
                    RPCProductLogo.Visibility = Visibility.Visible;
                }
                // Names longer than 31 characters are cut to 29 characters plus "...", which gives
                // 32 characters, and the full name goes to the tooltip. A 40-character name shows
                // 29 characters and the ellipsis. A 30- or 31-character name is shown whole with
                // no tooltip.
                if (Properties.strings.Application_Name.Length > 31)
                {
                    Information.Text = Properties.strings.Application_Name.Substring(0, 29) + "...";
                    Information.ToolTip = Properties.strings.Application_Name;
                }
                else
                {
                    Information.Text = Properties.strings.Application_Name;
                }
                // These modes run with no visible window: the redistributable installs, the suite
                // and viewer launches, tray refresh, and the 360 branch. Other modes keep the
                // window visible unless they exit first.
                if (App.bVcredist || App.bSuiteLaunch || App.bViewerUILaunch || App.bhdViewer || App.bVcredist2008 || App.bPrinterVcredist || App.btrayRefresh || App.b360)
                {
                    this.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception) { }
            // Sets TLS 1.2 process-wide for ServicePointManager-based connections. It is set once
            // before any branch can start a download, and it replaces rather than adds to the
            // protocols enabled before.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The chain is checked in this order. When several flags are set, the earliest one
            // wins and the rest are ignored.
            if (App.bVcredist)
            {
                Log.WriteErrorLog("Downloader launched for VSredist");
                try
                {
                    // Leftover installers matching vcredis*.exe are removed from the application
                    // folder under CommonApplicationData before a new download. If the folder does
                    // not exist, GetFiles throws, the error is logged, and the install check still
                    // runs.
                    string fullpath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    string applicationfoldername = GetApplicationFolderName();
                    String[] directories = Directory.GetFiles(Path.Combine(fullpath, applicationfoldername), "vcredis*.exe");
                    foreach (string directory in directories)
                    {
                        File.Delete(directory);
                        Log.WriteErrorLog("Deleted: " + Path.GetFileName(directory));
                    }
                }
                catch (Exception exc)
                {
                    Log.WriteErrorLog("Error: " + exc.ToString());
                }
                // An empty Vcredist value under General Settings means the runtime is not
                // installed yet. Any non-empty value, whatever its content, skips the download and
                // leaves the window running.
                IniFile write = new IniFile("RPCSettings.ini");
                string val = write.Read("Vcredist", "General Settings");
                if (string.IsNullOrEmpty(val))
                {
                    // The 64-bit or 32-bit runtime URL is chosen from the OS bitness, not from the
                    // process bitness.
                    string vcrUrl = SetupProductTypeMapping.GetInstance.GetWebUrl(Environment.Is64BitOperatingSystem ? WebUrlEnum.Vc12r64 : WebUrlEnum.Vc12r86);

                    DownloadVCR12(vcrUrl);
                }
                else
                {
                    Log.WriteErrorLog("Visual studio redistributable already installed.");
                }
            }
            else if (App.bPrinterVcredist)
            {
                Log.WriteErrorLog("Downloader launched for printer VSredist");
                IniFile writepv = new IniFile("RPCSettings.ini");
                string valpv = writepv.Read("PrinterVSredist", "General Settings");
                // Same check keyed on PrinterVSredist. Here the URL is only filled in on a 64-bit
                // OS.
                if (string.IsNullOrEmpty(valpv))
                {
                    string vcrUrlpv = string.Empty;
                    if (Environment.Is64BitOperatingSystem)
                    {
                        vcrUrlpv = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.PVc64);
                    }
                    DownloadPrinterVCRedist(vcrUrlpv);
                }
                else
                {
                    Log.WriteErrorLog("Visual studio printer redistributable already installed. ");
                    // When the printer runtime is already recorded, the process ends at once
                    // instead of leaving the hidden window open.
                    Application.Current.Shutdown();
                    Environment.Exit(0);
                }
            }

            else if (App.bVcredist2008)
            {
                Log.WriteErrorLog("Downloader launched for VSredist2008");
                IniFile write = new IniFile("RPCSettings.ini");
                // Same check keyed on Vcredist2008. As in the printer branch, only a 64-bit OS
                // gets a URL from the mapping.
                string val = write.Read("Vcredist2008", "General Settings");
                if (string.IsNullOrEmpty(val))
                {
                    string vcrUrl = string.Empty;
                    if (Environment.Is64BitOperatingSystem)
                    {
                        vcrUrl = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.Vc2008x64);
                    }
                    DownloadVCR2008(vcrUrl);
                }
                else
                {
                    Log.WriteErrorLog("Visual studio redistributable already installed. ");
                }
            }
            else if (!App.bAutoServiceStop)
            {
                // Service monitor: after a two-second wait and a service check, each component's
                // status key is examined. A value of "1" means the component is already known to
                // be complete. Otherwise its folder is checked, and the background utility is
                // launched for repair or the key is set to "1".
                if (App.bServiceMonitor)
                {
                    System.Threading.Thread.Sleep(2000);
                    this.CheckRPCServiceStatus();
                    IniFile write = new IniFile("RPCSettings.ini");
                    string val = write.Read("RpcAppStatus", "General Settings");
                    // Any value other than "1", including an empty or missing key, triggers the
                    // folder check. Marking the key "1" when the folder is complete lets later
                    // runs skip the check.
                    if (val != "1")
                    {
                        Log.WriteErrorLog("RpcAppStatus is not one, so checking folder");

                        if (!CheckRPCAPPFolderDownloadStatus("RpcApp"))
                        {
                            LaunchBSUtility("rpcapp");

                        }
                        else
                        {
                            Log.WriteErrorLog("RpcApp Folder upto date - Inside Check");
                            write.Write("RpcAppStatus", "1", "General Settings");
                        }

                    }
                    // The same variable is reused for the second key. The dllStatus key guards the
                    // "zip" component exactly as RpcAppStatus guards "rpcapp".
                    val = write.Read("dllStatus", "General Settings");
                    if (val != "1")
                    {
                        // When the folder is incomplete, the key is not written, so the next
                        // service-monitor run checks again after the utility has had its chance.
                        if (!CheckRPCAPPFolderDownloadStatus("zip"))
                        {
                            LaunchBSUtility("zip");
                        }
                        else
                        {
                            Log.WriteErrorLog("zip Folder upto date - Inside Check");
                            write.Write("dllStatus", "1", "General Settings");
                        }

                    }

                    // Exit happens whichever repair paths were taken. The repair itself runs in
                    // the separately launched utility, not in this process.
                    Close();
                    Environment.Exit(0);
                }
                else if (App.bPdfdll)
                {
                    try
                    {
                        Log.WriteErrorLog("Before DownloadPdfdll");
                        // Errors are only logged. This branch does not exit, so the window stays
                        // open.
                        DownloadPdfdll();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog(" E @ DownloadPdfdll [" + ex.ToString() + "]");
                    }
                }
                else if (App.bWebView)
                {
                    try
                    {
                        Log.WriteErrorLog("Start check webView Installed");
                        string applicationDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
                        // Retry loop for the WebView2 setup. Each pass breaks as soon as the setup
                        // exe exists. If it never appears, the check runs at rty 0 through 10,
                        // which is 11 checks and 10 two-second sleeps, about 20 seconds before
                        // giving up.
                        int rty = 0;
                        do
                        {
                            string webViewSetupPath = applicationDirectoryPath + "MicrosoftEdgeWebview2Setup.exe";

                            if (File.Exists(webViewSetupPath))
                            {
                                // The setup is only started when the runtime is not detected.
                                // Process.Start does not wait, so the process exits below while
                                // the silent install may still be running.
                                if (!IsMicrosoftEdgeWebview2SetupInstalled())
                                {
                                    Process.Start(new ProcessStartInfo
                                    {
                                        FileName = webViewSetupPath,
                                        Arguments = "/silent /install"
                                    });
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            if (rty >= 10)
                            {
                                break;
                            }
                            Thread.Sleep(2000);
                            rty++;

                        } while (true);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ IsMicrosoftEdgeWebview2SetupInstalled checked [" + ex.ToString() + "]");
                    }
                    // Close and exit run after the try/catch, so the process ends whether or not
                    // the check threw.
                    Close();
                    Environment.Exit(0);
                }
                else if (App.bSS)
                {
                    Log.WriteErrorLog("Launch downloader for Checking Service Status");
                    // Service check mode: create the service, wait two minutes, then check its
                    // status. Any helper processes whose ids were recorded are killed before exit.
                    this.CreateRPCService();
                    Thread.Sleep(120000);
                    this.CheckRPCServiceStatus();
                    Log.WriteErrorLog("Service Status Checking done");
                    try
                    {
                        // The list is only filled during this run, so the count check skips the
                        // kill loop when no command was executed.
                        if (ProcessIDList.Count > 0)
                        {
                            foreach (int id in ProcessIDList)
                            {
                                KillProcess(id);
                            }
                            ProcessIDList.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ clear process id lst [" + ex.ToString() + "]");
                    }
                    Close();
                    Environment.Exit(0);
                }

                else if (App.bMSIUninstall)
                {
                    try
                    {
                        Log.WriteErrorLog("Received MSI Uninstall event");
                        // Both the success path and the catch block close and exit, so an
                        // uninstall failure still ends the process after logging.
                        UninstallMSIWrapper();
                        Log.WriteErrorLog("After MSI Uninstall event");
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ While UninstallMSIWrapper [" + ex.ToString() + "]");
                        Close();
                        Environment.Exit(0);
                    }
                    Close();
                    Environment.Exit(0);
                }
                else if (App.bCHUninstall)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for codec uninstall");
                        UninstallCodec();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ While uninstalling CodecHost [" + ex.ToString() + "]");
                    }
                    Close();
                    Environment.Exit(0);
                }
                else if (App.bBriveDorUninstall)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for uninstall360");
                        // The 360 uninstall and the codec-viewer uninstall below exit from inside
                        // the try as well as from the catch, so both outcomes end the process.
                        Uninstall360FromUninst(); Close();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ While Uninstall360FromUninst [" + ex.ToString() + "]");
                        Close();
                        Environment.Exit(0);
                    }

                }
                else if (App.bCVUninstall)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for uninstall codec viewer");

                        UninstallCodecViewer();
                        Close();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ Uninstall CodecViewer [" + ex.ToString() + "]");
                        Close();
                        Environment.Exit(0);
                    }

                }
                else if (App.bCodec)
                {
                    // The codec flag has no work of its own here and only ends the process. The
                    // catch shuts the application down in case closing throws.
                    try
                    {
                        Close();
                        Environment.Exit(0);
                        Application.Current.Shutdown();
                    }
                    catch (Exception e22)
                    {
                        Application.Current.Shutdown();
                    }
                }
                else if (App.bCodecAutoupdate)
                {
                    // Both auto-update flags for codec components only log and exit.
                    Log.WriteErrorLog("Codec download called for auto update ");


                    Close();
                    Environment.Exit(0);

                }
                else if (App.bCodecViewerAutoupdate)
                {
                    Log.WriteErrorLog("CodecViewer download called for auto update ");
                    Close();
                    Environment.Exit(0);

                }
                else if (App.bCodecViewerDownload)
                {
                    Log.WriteErrorLog("CodecViewer download called for download");
                    try
                    {
                        // Running ViewerService processes are killed before the service commands
                        // below, so stop and delete can act on a service with no live process.
                        // Kill failures are logged and the commands still run.
                        var viewerServiceProcesses = Process.GetProcessesByName("ViewerService");
                        if (viewerServiceProcesses.Length != 0)
                        {
                            foreach (var process in viewerServiceProcesses)
                            {
                                process.Kill();
                            }
                        }

                    }
                    catch (Exception ev)
                    {
                        Log.WriteErrorLog("Exception @ While killing RPCViewerService [" + ev.ToString() + "]");
                    }
                    // Each service name is stopped before it is deleted, first ViewerService and
                    // then RPCViewerService.
                    ExecuteCommand(@"sc stop ViewerService");
                    ExecuteCommand(@"sc delete ViewerService");
                    ExecuteCommand(@"sc stop RPCViewerService");
                    ExecuteCommand(@"sc delete RPCViewerService");
                    // A one-second pause lets the sc commands run before the processes that
                    // ExecuteCommand recorded are killed.
                    System.Threading.Thread.Sleep(1000);
                    try
                    {
                        // Only the cmd processes started by ExecuteCommand above are killed.
                        foreach (int id in ProcessIDList)
                        {
                            KillProcess(id);
                        }
                        ProcessIDList.Clear();
                    }
                    catch (Exception ev)
                    {
                        Log.WriteErrorLog("Exception @ While killing cmd [" + ev.ToString() + "]");
                    }
                    // The viewer download starts only after the old services have been stopped and
                    // removed and the helper processes cleared. This branch does not exit, so the
                    // download can keep the window alive.
                    CallCodecViewerDownload();
                }

                else if (App.btrayRefresh)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for system refresh");
                        // Waits ten seconds, then sends SHCNE_ASSOCCHANGED with no items so the
                        // shell reloads file associations and icons. Only the catch path calls
                        // Environment.Exit, while success relies on Application.Shutdown.
                        System.Threading.Thread.Sleep(10000);
                        SHChangeNotify(SHCNE_ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
                        Application.Current.Shutdown();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Ex @ SystemTray Refresh [" + ex.ToString() + "]");
                        Environment.Exit(0);
                    }
                }
                else if (App.b360)
                {
                    Log.WriteErrorLog("Downloader launched for 360");
                    IniFile brivedor = new IniFile("RPCSettings.ini");
                    // The user name that selects the INI section is resolved in this order. For
                    // the host type, RegSettings Username is tried first. If it is empty, the
                    // RPCEnterprise section is used when HostUser is "0" or empty, and the
                    // DesktopIconClick section otherwise. Any other type goes straight to
                    // DesktopIconClick. For example, host type, empty RegSettings name and
                    // HostUser "1" gives the DesktopIconClick name.
                    string remotepctype = brivedor.Read("RPCType", "General Settings");
                    string HostUser = brivedor.Read("HostUser", "General Settings");
                    string username = string.Empty;
                    try
                    {
                        if (remotepctype == "host")
                        {

                            username = brivedor.Read("Username", "RegSettings");
                            if (string.IsNullOrEmpty(username))
                            {
                                if (HostUser == "0" || string.IsNullOrEmpty(HostUser))
                                {
                                    username = brivedor.Read("Username", "RPCEnterprise");
                                }
                                else
                                {
                                    username = brivedor.Read("Username", "DesktopIconClick");
                                }
                            }
                        }
                        else
                        {
                            username = brivedor.Read("Username", "DesktopIconClick");
                        }
                        Log.WriteErrorLog("RemotePCType [" + remotepctype + "] HostUser [" + HostUser + "] user [" + username + "]");
                        // The cloud backup setting lives in a section named after the resolved
                        // user, so each user keeps a separate value.
                        String cloudbackupstatus = brivedor.Read("cloud_backup", username);
                        Log.WriteErrorLog("Cloudbackupjson [" + cloudbackupstatus + "]");
                        if (!string.IsNullOrEmpty(cloudbackupstatus))
                        {
                            Cloudbackup cloudBackup;
                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            // The length limit is raised to Int32.MaxValue so a large cloud_backup
                            // value is not rejected for exceeding the serializer's default limit.
                            serializer.MaxJsonLength = Int32.MaxValue;
                            cloudBackup = serializer.Deserialize<Cloudbackup>(cloudbackupstatus);
                            Log.WriteErrorLog("Cloudbackupjson [" + cloudbackupstatus + "]");
                            // Status "1" starts the install on a new STA thread and status "0"
                            // starts the uninstall. Any other status starts nothing. In every case
                            // the constructor returns without exiting, so the worker thread keeps
                            // the process alive.
                            if (cloudBackup.status == "1")
                            {
                                System.Threading.Thread workThread = new System.Threading.Thread(BriveDor360Install);
                                workThread.SetApartmentState(System.Threading.ApartmentState.STA);
                                workThread.Start();
                            }
                            else if (cloudBackup.status == "0")
                            {
                                System.Threading.Thread workThread = new System.Threading.Thread(Uninstall360);
                                workThread.SetApartmentState(System.Threading.ApartmentState.STA);
                                workThread.Start();
                            }
                        }
                        else
                        {
                            // When there is no cloud backup setting, the install is marked as
                            // failed with flag7 "2", both in the INI and through UpdateFlag7. Then
                            // the named event is signalled.
                            brivedor.Write("flag7", "2", username);
                            Log.WriteErrorLog("BriveDor360 Setup installation not succeded");
                            UpdateFlag7("2", "");
                            // The named event is opened or created as manual-reset and not
                            // signalled, so Set stays signalled for any process waiting on that
                            // name. The two-second sleep gives a waiter time to see it before this
                            // process exits.
                            EventWaitHandle back_end_event = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                            back_end_event.Set();
                            Log.WriteErrorLog("Cloudbackupjson null, so closing exe");
                            System.Threading.Thread.Sleep(2000);
                            Close();
                            Environment.Exit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception anywhere in the branch, including JSON parsing, takes the
                        // same failure route as a missing setting: flag7 "2" is written, the event
                        // is signalled, and the process exits.
                        Log.WriteErrorLog("Exception while BriveDor360 command process [" + ex.ToString() + "]");
                        brivedor.Write("flag7", "2", username);
                        Log.WriteErrorLog("BriveDor360 Setup installation not succeded");
                        UpdateFlag7("2", "");
                        EventWaitHandle back_end_event = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                        back_end_event.Set();
                        Log.WriteErrorLog("Cloudbackupjson null, so closing exe");
                        System.Threading.Thread.Sleep(2000);
                        Close();
                        Environment.Exit(0);
                    }
                }
                else if (App.b360Uninstall)
                {
                    Log.WriteErrorLog("Downloader launched for Uninstall BriveDor360");
                    try
                    {
                        // The uninstall runs on its own STA thread. This branch does not exit, so
                        // that thread can finish.
                        System.Threading.Thread workThread = new System.Threading.Thread(Uninstall360);
                        workThread.SetApartmentState(System.Threading.ApartmentState.STA);
                        workThread.Start();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ Uninstall BriveDor360 [" + ex.ToString() + "]");
                    }
                }
                else if (App.bServicehealthCheck)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for Service healthcheck");
                        bool Insession = false;
                        IniFile write = new IniFile("RPCSettings.ini");
                        // A value of "1" in either InSession or InstantInSession counts as being
                        // in session. In that case both service restarts are skipped and the
                        // branch only logs before exiting.
                        if (write.Read("InSession", "General Settings") == "1" || write.Read("InstantInSession", "General Settings") == "1")
                        {
                            Insession = true;
                        }
                        else
                        {
                            Insession = false;
                        }
                        if (!Insession)
                        {
                            Log.WriteErrorLog("Checking Service healthcheck");
                            // The order is: restart the main service, wait one minute, check it,
                            // restart the viewer service, then wait another minute before exiting.
                            // Both restarts together take at least two minutes.
                            RestartService();
                            Thread.Sleep(60000);
                            CheckRPCServiceStatus();
                            RestartViewerService("ViewerService");
                            Thread.Sleep(60000);
                            Log.WriteErrorLog("Checking Service healthcheck done");
                        }
                        else
                        {
                            Log.WriteErrorLog("Service healthcheck cancelled because host is in session");
                        }
                        Close();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception while Service healthcheck [" + ex.ToString() + "]");
                        Close();
                        Environment.Exit(0);
                    }
                }
                else if (App.bSuiteLaunch)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for SuiteLaunch");
                        IniFile write = new IniFile("RPCSettings.ini");
                        string remotepctype = write.Read("RPCType", "General Settings");
                        Log.WriteErrorLog("launching UI + RPCType [" + remotepctype + "]");
                        // The folder of the running assembly, with a trailing backslash because
                        // exe names are appended by plain concatenation below.
                        string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
                        int ret = 0;
                        int readAttempt = 0;

                        int readCount = 0;
                        // The host type waits on installer state. Every other type takes the
                        // full-UI path in the else branch below.
                        if (remotepctype == "host")
                        {
                            string deployementId = string.Empty;
                            string overrideInstall = string.Empty;
                            string freshInstall = string.Empty;
                            // Each pass sleeps three seconds and then rereads the deployment id
                            // and the install flags. The loop only ends through a break or, for
                            // Mirror products, through Exit.
                            while (true)
                            {
                                Thread.Sleep(3000);
                                deployementId = write.Read("DeployementID", "RPCEnterprise").Trim();
                                overrideInstall = write.Read("OverrideInstall", "General Settings").Trim();
                                freshInstall = write.Read("FreshInstall", "General Settings").Trim();
                                // For Mirror products the deployment id is not consulted. A fresh
                                // install takes priority over an override install, and if neither
                                // is "1" nothing is launched before exiting.
                                if (ProductInfo.ProductType == ProductTypeEnum.Mirror)
                                {
                                    Log.WriteErrorLog("It's a mirror product");
                                    if (freshInstall == "1")
                                    {
                                        Log.WriteErrorLog("Launching UI,FreshInstallation");
                                        LaunchEntUIInFreshInstallation(path);
                                    }
                                    else if (overrideInstall == "1")
                                    {
                                        Log.WriteErrorLog("Launching UI,OverrideInstallation");
                                        LaunchEntUIInOverrideInstallation(path);
                                    }
                                    Application.Current.Shutdown();
                                    Environment.Exit(0);
                                }
                                else if (string.IsNullOrEmpty(deployementId) && overrideInstall == "1")
                                {
                                    Log.WriteErrorLog("Case 1  Launching Ragular Host UI");

                                    if (File.Exists(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe"))
                                    {
                                        Boolean blnStatus = false;
                                        // GetProcessesByName takes the name without ".exe", which
                                        // matches how the mapped name is used here.
                                        if (Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI)).Length == 0)
                                        {
                                            blnStatus = false;
                                            Log.WriteErrorLog("RemotePCHostUI not running, so launching UI");
                                        }
                                        else
                                        {
                                            blnStatus = true;
                                            Log.WriteErrorLog("RemotePCHostUI running, so avoiding Launching");
                                        }
                                        if (!blnStatus)
                                        {
                                            ret = DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe", "", path);
                                            // When the desktop-user launch does not return 1, the
                                            // exe is started directly under the current account.
                                            if (ret != 1)
                                            {
                                                Process.Start(new ProcessStartInfo(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe"));
                                                Log.WriteErrorLog("Case 1 launch desktopuser failed, so launching Full]");
                                            }
                                        }
                                    }
                                    break;
                                }
                                else if (string.IsNullOrEmpty(deployementId) && freshInstall == "1")
                                {
                                    readAttempt = 0;
                                    while (true)
                                    {
                                        deployementId = write.Read("DeployementID", "RPCEnterprise").Trim();
                                        if (!string.IsNullOrEmpty(deployementId))
                                        {
                                            break;
                                        }
                                        if (readAttempt != 0)
                                        {
                                            break;
                                        }
                                        readAttempt++;
                                        Thread.Sleep(3000);
                                        Log.WriteErrorLog(" try to read DeployementID again");
                                    }
                                    if (!string.IsNullOrEmpty(deployementId) && readCount == 0)
                                    {
                                        readCount++;
                                        Log.WriteErrorLog(" Rechecking DeployementID is null or not");
                                        continue;
                                    }
                                    Log.WriteErrorLog(" Case 2 Launching Ragular Host UI");

                                    Boolean blnStatus = false;
                                    if (Process.GetProcessesByName("RemotePCHostUI").Length == 0)
                                    {
                                        blnStatus = false;
                                        Log.WriteErrorLog("RemotePCHostUI not running, so launching UI");
                                    }
                                    else
                                    {
                                        blnStatus = true;
                                        Log.WriteErrorLog("RemotePCHostUI running, so avoiding Launching");
                                    }
                                    if (!blnStatus)
                                    {
                                        if (File.Exists(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe"))
                                        {
                                            ret = DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe", "", path);
                                            if (ret != 1)
                                            {
                                                Process.Start(new ProcessStartInfo(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.RegularHostUI) + ".exe"));
                                                Log.WriteErrorLog("Case 2 launch desktopuser failed, so launching Full]");
                                            }
                                        }
                                    }
                                    break;
                                }
                                else
                                {
                                    // When a deployment id is present, the enterprise UI is
                                    // launched for a fresh or override install. With neither flag
                                    // set to "1", nothing is launched and the loop ends.
                                    if (!string.IsNullOrEmpty(deployementId) && freshInstall == "1")
                                    {
                                        LaunchEntUIInFreshInstallation(path);
                                    }
                                    else if (!string.IsNullOrEmpty(deployementId) && overrideInstall == "1")
                                    {
                                        LaunchEntUIInOverrideInstallation(path);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Non-host types wait three seconds, note whether the full UI is
                            // already running, and kill any RemotePCAPPUI processes. The full UI
                            // is only launched when it was not already running.
                            Thread.Sleep(3000);

                            Boolean blnStatus = false;
                            if (Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI)).Length == 0)
                            {
                                blnStatus = false;
                                Log.WriteErrorLog("UI not running, so launching UI");
                            }
                            else
                            {
                                blnStatus = true;
                                Log.WriteErrorLog("UI running, so avoiding Launching");
                            }
                            Log.WriteErrorLog("FullSetup [" + path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI) + ".exe ]");
                            try
                            {
                                foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("RemotePCAPPUI"))
                                {
                                    p.Kill();
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("E @ while killing RemotePCAPPUI [" + ex.ToString() + "]");
                            }
                            if (!blnStatus)
                            {
                                if (File.Exists(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI) + ".exe"))
                                {
                                    ret = DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI) + ".exe", "", path);
                                    Log.WriteErrorLog(path);
                                }
                                else
                                {
                                    ret = DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI) + ".exe", "", path);
                                    Log.WriteErrorLog(path);

                                }
                                // Whatever the file check found, a return other than 1 from the
                                // desktop-user launch falls back to starting the exe directly from
                                // the assembly folder.
                                if (ret != 1)
                                {
                                    Process.Start(new ProcessStartInfo(path + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullUI) + ".exe"));
                                    Log.WriteErrorLog("launch desktopuser failed, so launching directly]");
                                }
                            }
                        }
                        // Both the normal path and the catch shut down the application and exit,
                        // so no suite-launch outcome leaves the window running.
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ RunAsDesktopUser[" + ex.ToString() + "]");
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }

                }
                else if (App.bViewerUILaunch)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for Viewer UI launch");
                        String programfilesx86 = string.Empty;
                        // The viewer is started from its product folder under the 32-bit Program
                        // Files path. Any running RemotePCAPPUI is killed first.
                        programfilesx86 = ProgramFilesx86();
                        try
                        {
                            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("RemotePCAPPUI"))
                            {
                                p.Kill();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.WriteErrorLog("E @ ViewerLaunch - while killing RemotePCAPPUI [" + ex.ToString() + "]");
                        }
                        // The return value is not checked, so unlike the suite launch there is no
                        // direct-start fallback for the viewer.
                        DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.ViewerUI) + ".exe", "", programfilesx86 + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly) + "\\");
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ RunAsDesktopUser[" + ex.ToString() + "]");
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }


                }
                else if (App.bPerformanceViewerzip)
                {
                    Log.WriteErrorLog("Downloader launched for PerformanceViewerzip");
                    IniFile write = new IniFile("RPCSettings.ini");
                    string val = write.Read("PerformanceViewerzip", "General Settings");
                    // The viewer zip is downloaded only when the key is empty or "no". Any other
                    // value counts as installed and exits.
                    if (string.IsNullOrEmpty(val) || val == "no")
                    {
                        if (val != "yes")
                        {
                            string vcrUrl = string.Empty;
                            // The 64-bit or 32-bit performance package URL is chosen from the OS
                            // bitness. The download branch does not exit here.
                            vcrUrl = SetupProductTypeMapping.GetInstance.GetWebUrl(Environment.Is64BitOperatingSystem ? WebUrlEnum.Performance64zip : WebUrlEnum.Performance32zip);
                            DownloadPerfViewer(vcrUrl);
                        }
                    }
                    else
                    {
                        Log.WriteErrorLog("PerformanceViewerzip already installed. ");
                        Environment.Exit(0);
                        Application.Current.Shutdown();
                    }


                }
                else if (App.bhdViewer)
                {
                    try
                    {
                        Log.WriteErrorLog("Downloader launched for HelpDesk Viewer UI launch");
                        String programfilesx86 = string.Empty;
                        programfilesx86 = ProgramFilesx86();
                        try
                        {
                            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("RPCHelpdeskViewer"))
                            {
                                p.Kill();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.WriteErrorLog("E @ Help DeskViewer Launch - while killing HelpDesk Viewer [" + ex.ToString() + "]");
                        }
                        // The HelpDesk viewer follows the same kill-then-launch pattern, but with
                        // a fixed exe name and folder instead of mapped ones.
                        DesktopUser.RunAsDesktopUser("RPCHelpdeskViewer.exe", "", programfilesx86 + "\\HelpDesk Viewer\\");
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ RunAsDesktopUser[" + ex.ToString() + "]");
                        Application.Current.Shutdown();
                        Environment.Exit(0);
                    }
                }

                else if (App.bFFmpeg)
                {
                    try
                    {
                        // For ffmpeg, the product's data folder under CommonApplicationData is
                        // created if missing. Only the two product names checked here get a folder
                        // created.
                        string pt = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string pn = GetProductName();

                        if (pn == "RemotePC")
                        {
                            if (!Directory.Exists(pt + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + "\\"))
                            {
                                Directory.CreateDirectory(pt + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + "\\");
                            }

                        }
                        else if (pn == "RemotePC Viewer")
                        {
                            if (!Directory.Exists(pt + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly) + "\\"))
                            {
                                Directory.CreateDirectory(pt + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly) + "\\");
                            }
                        }

                        // Source and target paths are built from the product name: the copy under
                        // CommonApplicationData and the one under the 32-bit Program Files folder.
                        string commonPath = pt + "\\\\" + pn + "\\ffmpeg.exe";
                        string ffmpegexeURL = string.Empty;
                        string programfilesx86 = ProgramFilesx86() + "\\\\" + pn + "\\ffmpeg.exe";
                        // An existing downloaded ffmpeg.exe is copied over the Program Files copy,
                        // replacing any file already there, and the app shuts down. A copy error
                        // is logged and shutdown still follows.
                        if (File.Exists(commonPath))
                        {          
                            try
                            {
                                File.Copy(commonPath, programfilesx86, true);
                                Log.WriteErrorLog("File Copied from [" + commonPath + "] To [" + programfilesx86 + "]");
                            }
                            catch (Exception ecc)
                            {
                                Log.WriteErrorLog("E @ Existing file copied [" + ecc.ToString() + "]");
                            }
                            Application.Current.Shutdown();
                        }
                        else if (!Environment.Is64BitOperatingSystem)
                        {

                            Log.WriteErrorLog("Going to download ffmpeg.exe");
                           
                            ffmpegexeURL = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.ffmpeg);
                            Download32bitFFmpegExe(ffmpegexeURL, commonPath);
                        }

                    }
                    catch (Exception e)
                    {
                        Log.WriteErrorLog("E @ Downloading ffmpeg exe [" + e.ToString() + "]");
                    }
                }
                else if (App.StoreAppViewerzip)
                {
                    Log.WriteErrorLog("Downloader launched for StoreAppViewerzip");
                    IniFile write = new IniFile("RPCSettings.ini");
                    string val = write.Read("StoreAppViewerzip", "General Settings");
                    // The same rule as the performance package, keyed on StoreAppViewerzip. The
                    // package URL follows the OS bitness.
                    if (string.IsNullOrEmpty(val) || val == "no")
                    {
                        if (val != "yes")
                        {
                            string vcrUrl = SetupProductTypeMapping.GetInstance.GetWebUrl(Environment.Is64BitOperatingSystem ? WebUrlEnum.StoreApp64Viewer : WebUrlEnum.StoreApp32Viewer);
                            Download32bitViewer(vcrUrl);
                        }
                    }
                    else
                    {
                        Log.WriteErrorLog("Viewer zip already installed. ");
                        Environment.Exit(0);
                        Application.Current.Shutdown();
                    }

                }
                else if (App.b32Viewerzip)
                {
                    Log.WriteErrorLog("Downloader launched for b32Viewerzip");
                    IniFile write = new IniFile("RPCSettings.ini");
                    string val = write.Read("b32Viewerzip", "General Settings");
                    // This uses the same rule again, keyed on b32Viewerzip; both a 64-bit and a
                    // 32-bit system download StoreApp32Viewer.
                    if (string.IsNullOrEmpty(val) || val == "no")
                    {
                        if (val != "yes")
                        {
                            string vcrUrl = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.StoreApp32Viewer);
                            Download32bitViewer(vcrUrl);
                        }
                    }
                    else
                    {
                        Log.WriteErrorLog("Viewer zip already installed. ");
                        Environment.Exit(0);
                        Application.Current.Shutdown();
                    }

                }
                else if (App.bAutoupdatefromWebMsgTo)
                {
                    try
                    {
                        Log.WriteErrorLog("Auto Update From Web MessageTo");
                        AutoUpdateTriggerCheck();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception in - MainWindow AutoUpdateTriggerCheck WebMsgTo: " + ex.ToString());
                        Environment.Exit(0);
                    }
                }
                else if (App.bhdViewerAutoUpdate)
                {
                    try
                    {
                        Log.WriteErrorLog("Auto Update From HelpDeskViewer");
                        AutoUpdateTriggerCheck();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception in - MainWindow AutoUpdateTriggerCheck HelpDeskViewer: " + ex.ToString());
                        Environment.Exit(0);
                    }
                }
                else if (!App.bAutoServiceStop)
                {
                    try
                    {
                        Log.WriteErrorLog("Before CheckMicrosoftEdgeWebview2SetupInstalled");
                        try
                        {
                            // The same WebView2 wait as the WebView branch: up to 11 existence
                            // checks two seconds apart, then a silent install if the runtime is
                            // missing. Here it is a step before the update check instead of a task
                            // of its own.
                            string applicationDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
                            int rty = 0;
                            do
                            {
                                string webViewSetupPath = applicationDirectoryPath + "MicrosoftEdgeWebview2Setup.exe";

                                if (File.Exists(webViewSetupPath))
                                {
                                    if (!IsMicrosoftEdgeWebview2SetupInstalled())
                                    {
                                        Process.Start(new ProcessStartInfo
                                        {
                                            FileName = webViewSetupPath,
                                            Arguments = "/silent /install"
                                        });
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                if (rty >= 10)
                                {
                                    break;
                                }
                                Thread.Sleep(2000);
                                rty++;

                            } while (true);
                            Log.WriteErrorLog("After CheckMicrosoftEdgeWebview2SetupInstalled");
                        }
                        catch (Exception ex)
                        {
                            Log.WriteErrorLog("Exception @ IsMicrosoftEdgeWebview2SetupInstalled checked [" + ex.ToString() + "]");
                        }
                        // The auto-update check runs even when the WebView2 step threw, because
                        // that step has its own catch. Only a failure of the update check closes
                        // and exits.
                        AutoUpdateTriggerCheck();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception in - MainWindow --- " + ex.ToString());
                        Close();
                        Environment.Exit(0);
                    }
                }
            }
            else
            {
                // When bAutoServiceStop is set, the auto-update watcher is stopped and removed,
                // and the process exits without running any other task.
                Log.WriteErrorLog("Downloader launched for AutoServiceStop");
                StopAndDeleteAutoUpdateWatcher();
                Close();
                Environment.Exit(0);
            }
        }
    }
}
