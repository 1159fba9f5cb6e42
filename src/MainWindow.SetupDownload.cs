/*
 * Runs a small WPF updater window that downloads a product setup file with WebClient and then
 * launches it with quiet-install switches. A button click reads the data folder from Path.INI and
 * the setup type from RPCSettings.ini, and deletes earlier setup files. It then picks a URL and
 * target file name by product and type, and starts an asynchronous download. Progress updates the
 * label, and completion runs through callOnDownloadComplete to InstallRemotePC, which starts the
 * file and closes the window; a similar vcredist chain ends in InstallVcredist. The completion
 * steps read the exeName field and App.dataPath set earlier, so the download must be set up before
 * they run. Helpers cover certificate checks, proxy detection from the registry into
 * RPCSettings.ini, a JSON version lookup and window placement.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media.Imaging;

namespace RPCDownloader
{
    public partial class MainWindow : Window
    {
        #region INITIAL

        /// <summary>
        /// Completion handler for the vcredist download. A failed transfer logs the error and shuts
        /// the application down. A successful one detaches both WebClient handlers and continues
        /// with the silent install. Anything thrown along the way is logged and not rethrown.
        /// </summary>
        private void vcredist_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Download Error " + e.Error.ToString());
                    // Dispatcher.Invoke runs the shutdown on the UI thread, and the ?. operators
                    // skip it when there is no application or dispatcher. The return inside the
                    // lambda only leaves the lambda; the return after it is what stops the install
                    // from starting.
                    System.Windows.Application.Current?.Dispatcher?.Invoke(new Action(() =>
                    {
                        Application.Current.Shutdown();
                        Close();
                        return;
                    }));

                    return;
                }

                // The handlers are removed before installing, so this client no longer calls back
                // into the window.
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= WebClientDownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= vcredist_DownloadFileCompleted;
                }

                callVcredistDownloadComplete();
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - vcredist_DownloadFileCompleted [" + ex.ToString() + "]");
            }
        }


        /// <summary>
        /// Hides the Cancel control that the progress handler made visible, then hands over to
        /// InstallVcredist.
        /// </summary>
        private void callVcredistDownloadComplete()
        {
            try
            {
                // If exeName has no '.', IndexOf gives -1 and Substring throws. The catch then
                // logs it and InstallVcredist is never reached.
                string silentexeName = exeName.Substring(0, exeName.IndexOf('.'));

                Cancel.Visibility = Visibility.Collapsed;

                InstallVcredist();

            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - callVcredistDownloadComplete [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Starts the downloaded vcredist file with quiet-install switches and records Vcredist=1
        /// under General Settings in RPCSettings.ini. Process.Start does not wait for the
        /// installer, so the flag is written once the file is launched, not once it finishes. Every
        /// path, including a missing file or an exception, ends by closing the window.
        /// </summary>
        private void InstallVcredist()
        {
            try
            {
                // App.dataPath is read again from Path.INI here rather than relying on the value
                // set when the download began.
                var ini = new IniFile("Path.INI");
                App.dataPath = ini.Read("path", "Path");

                // The HelpDesk product keeps its setup under a HelpDesk subfolder; other products
                // look for the file directly under the data path.
                if (App.strProductname == "HelpDesk")
                {
                    if (File.Exists(App.dataPath + "HelpDesk\\" + exeName))
                    {
                        var start = new ProcessStartInfo();
                        start.FileName = App.dataPath + "\\HelpDesk\\" + exeName;
                        start.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Process.Start(start);

                        var ini1 = new IniFile("RPCSettings.ini");
                        ini1.Write("Vcredist", "1", "General Settings");
                        Log.WriteErrorLog(" vcredist file installed successfully ");
                    }
                    else
                    {
                        Log.WriteErrorLog(" vcredist file not available, not able to install ");
                        this.Close();
                    }
                }
                else
                {
                    if (File.Exists(App.dataPath + exeName))
                    {
                        var start = new ProcessStartInfo();
                        start.FileName = App.dataPath + exeName;
                        start.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Process.Start(start);

                        var ini1 = new IniFile("RPCSettings.ini");
                        ini1.Write("Vcredist", "1", "General Settings");
                    }
                    else
                    {
                        Log.WriteErrorLog(" vcredist file not available, not able to install ");
                        this.Close();
                    }
                }
                this.Close();

            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - InstallVcredist" + ex.ToString());
                this.Close();
            }
        }

        /// <summary>
        /// Prepares and starts the setup download. It sets process-wide TLS settings and reads the
        /// data path and RPCType. It clears or detects locked old setup files, chooses DownloadURL
        /// and exeName, and starts DownloadFileAsync. The rest of the work continues in
        /// Client_DownloadFileCompleted. A 404 WebException or any other exception thrown here
        /// cancels and disposes the client and shuts the application down.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            WebClient client = new WebClient();
            Process[] fileExist;

            bool isOldFileLocked = false;

            try
            {
                // Assigning, rather than combining flags, leaves TLS 1.2 as the only enabled
                // protocol. Both ServicePointManager settings apply to the whole process, so they
                // also govern GetRPCVersion and any other HttpWebRequest or WebClient call.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

                var ini = new IniFile("Path.INI");
                // Later paths are built by plain string concatenation onto this value. For
                // example, "C:\Data\" + "RemotePC\" gives "C:\Data\RemotePC\", which only works if
                // the stored path ends with a separator.
                App.dataPath = ini.Read("path", "Path");

                var ini1 = new IniFile("RPCSettings.ini");
                // RPCType selects the branch in the version region below: "host", "viewer", or
                // anything else, including an empty value, which falls through to the full setup.
                string strtype = ini1.Read("RPCType", "General Settings");

                #region Directory Create

                Uri downloadUri;
                // The whole cleanup region is skipped when the data folder does not exist, and
                // isOldFileLocked then stays false.
                if (Directory.Exists(App.dataPath))
                {
                    if (App.strProductname == "HelpDesk")
                    {
                        if (Directory.Exists(App.dataPath + "\\HelpDesk"))
                        {
                            try
                            {
                                // File.Delete does not throw when the file is simply absent, so
                                // reaching the catch means an existing setup file could not be
                                // removed, typically because it is locked or access is denied.
                                // isOldFileLocked then records that an old file is still in the
                                // way.
                                File.Delete(App.dataPath + "\\HelpDesk\\HelpDeskViewer.exe");
                            }
                            catch (Exception ex)
                            {
                                isOldFileLocked = true;
                                Log.WriteErrorLog(" Exception While Deleteing existing setup file [" + ex.ToString() + "]");
                            }

                            try
                            {
                                // Both known HelpDesk setup names are deleted independently, so a
                                // failure on either one marks the old file as locked.
                                File.Delete(App.dataPath + "\\HelpDesk\\HelpDesk.exe");
                            }
                            catch (Exception ex)
                            {
                                isOldFileLocked = true;
                                Log.WriteErrorLog(" Exception While Deleteing existing setup file [" + ex.ToString() + "]");
                            }
                        }
                        else
                        {
                            // A missing HelpDesk folder is created here so the later download
                            // target directory exists.
                            Directory.CreateDirectory(App.dataPath + "\\HelpDesk");
                        }

                        Log.WriteErrorLog(" Helpdesk SetpPath :" + App.dataPath + "\\HelpDesk\\HelpDeskViewer.exe");
                    }
                    else
                    {
                        // For other products only the full-setup file is deleted. If that fails, a
                        // running process named after the full setup plus ".tmp" or plus "1" ends
                        // this process at once.
                        if (Directory.Exists(App.dataPath + "\\RemotePC"))
                        {
                            try
                            {
                                File.Delete(App.dataPath + "\\RemotePC\\" + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".exe");
                            }
                            catch (Exception ex)
                            {
                                isOldFileLocked = true;
                                Log.WriteErrorLog(" Exception While Deleteing existing setup file [" + ex.ToString() + "]");


                                try
                                {
                                    // GetProcessesByName matches the process name without its
                                    // ".exe" extension, so this finds a process whose name
                                    // literally ends in ".tmp".
                                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".tmp");
                                    if (fileExist.Length != 0)
                                    {
                                        Log.WriteErrorLog("Already one build installation in progress");
                                        Close();
                                        // Environment.Exit ends the process immediately with exit
                                        // code 0, so nothing after it in this method runs.
                                        System.Environment.Exit(0);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Log.WriteErrorLog("Exception @ Killing RemotePC.tmp [" + exc.ToString() + "]");
                                    Application.Current.Shutdown();
                                }

                                try
                                {
                                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "1");
                                    if (fileExist.Length != 0)
                                    {
                                        Close();
                                        System.Environment.Exit(0);
                                        Log.WriteErrorLog("Already one build installation in progress - 1");
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Log.WriteErrorLog("Exception @ Killing RemotePC1.tmp [" + exc.ToString() + "]");
                                    Application.Current.Shutdown();
                                }
                            }
                        }
                        else
                        {
                            // CreateDirectory creates every missing folder along the path, so this
                            // also creates the RemotePC folder that the download is saved into.
                            Directory.CreateDirectory(App.dataPath + "\\RemotePC\\RemotePC");

                            if (!isOldFileLocked) { exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".exe"; }
                            else
                            {
                                string randomString = RandomString(4);
                                exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "_" + randomString + ".exe";

                                try
                                {
                                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".tmp");
                                    if (fileExist.Length != 0)
                                    {
                                        Log.WriteErrorLog("Already one build installation in progress");
                                        Close();
                                        System.Environment.Exit(0);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.WriteErrorLog("Exception @ Killing RemotePC.tmp [" + ex.ToString() + "]");
                                    Application.Current.Shutdown();
                                }

                                try
                                {
                                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "1");
                                    if (fileExist.Length != 0)
                                    {
                                        Close();
                                        System.Environment.Exit(0);
                                        Log.WriteErrorLog("Already one build installation in progress - 1");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.WriteErrorLog("Exception @ Killing RemotePC1.tmp [" + ex.ToString() + "]");
                                    Application.Current.Shutdown();
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Product wise Version check

                // Chooses DownloadURL and exeName by RPCType and product. When an old file could
                // not be deleted, RandomString(4) adds a four-character suffix, so the new
                // download gets a different name from the locked file, such as "HelpDesk_"
                // followed by the four characters and ".exe".
                if (strtype == "host")
                {
                    if (App.strProductname == "HelpDesk")
                    {
                        DownloadURL = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.HelpDesk);

                        if (!isOldFileLocked) { exeName = "HelpDesk.exe"; }
                        else
                        {
                            string randomString = RandomString(4);
                            exeName = "HelpDesk_" + randomString + ".exe";
                        }
                    }
                    else
                    {
                        // For non-HelpDesk products the URL comes from SetupProductTypeMapping and
                        // is logged before use.
                        DownloadURL = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.RemotePCHost);

                        try
                        {
                            Log.WriteErrorLog(DownloadURL);

                            // The host setup file is deleted again here, and isOldFileLocked is
                            // overwritten with the result. Any value set in the cleanup region is
                            // therefore replaced for this branch.
                            if (File.Exists(App.dataPath + "\\RemotePC\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host) + ".exe"))
                            {
                                File.Delete(App.dataPath + "\\RemotePC\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host) + ".exe");
                            }

                            isOldFileLocked = false;
                        }
                        catch (Exception)
                        {
                            isOldFileLocked = true;
                        }

                        if (!isOldFileLocked) { exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + ".exe"; }
                        else
                        {
                            // With a locked host file, the same running-installer checks as above
                            // run against the host setup name before a new name is chosen.
                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + ".tmp");
                                if (fileExist.Length != 0)
                                {
                                    Log.WriteErrorLog("Already one build installation in progress");
                                    Close();
                                    System.Environment.Exit(0);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePCHost.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + "1");
                                if (fileExist.Length != 0)
                                {
                                    Close();
                                    System.Environment.Exit(0);
                                    Log.WriteErrorLog("Already one build installation in progress - 1");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePCHost1.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            // Here the four characters are appended straight after the host setup
                            // name, without the underscore used in the other branches.
                            string randomString = RandomString(4);
                            exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + randomString + ".exe";
                        }
                    }
                }
                else if (strtype == "viewer")
                {
                    if (App.strProductname == "HelpDesk")
                    {
                        // The HelpDesk viewer URL is fixed in code instead of coming from
                        // SetupProductTypeMapping.
                        DownloadURL = "https://desktop.vendor.example/downloads/HelpDeskViewer.exe";
                        if (!isOldFileLocked) { exeName = "HelpDekViewer.exe"; }
                        else
                        {
                            string randomString = RandomString(4);
                            exeName = "HelpDekViewer_" + randomString + ".exe";
                        }
                    }
                    else
                    {
                        // The viewer branch deletes nothing itself, so only the cleanup region's
                        // result decides whether a suffix is added.
                        DownloadURL = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.RemotePCViewer);

                        try
                        {
                            Log.WriteErrorLog(DownloadURL);
                        }
                        catch (Exception) { }

                        if (!isOldFileLocked) { exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.ViewerSetup) + ".exe"; }
                        else
                        {
                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.ViewerSetup) + ".tmp");
                                if (fileExist.Length != 0)
                                {
                                    Log.WriteErrorLog("Already one build installation in progress");
                                    Close();
                                    System.Environment.Exit(0);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePCViewer.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.ViewerSetup) + "1");
                                if (fileExist.Length != 0)
                                {
                                    Close();
                                    System.Environment.Exit(0);
                                    Log.WriteErrorLog("Already one build installation in progress - 1");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePCViewer1.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            string randomString = RandomString(4);
                            exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.ViewerSetup) + "_" + randomString + ".exe";
                        }
                    }
                }
                else
                {
                    // Any RPCType other than "host" or "viewer", including a missing setting,
                    // takes this full-setup branch.
                    if (App.strProductname == "HelpDesk")
                    {
                        DownloadURL = "https://desktop.vendor.example/downloads/HelpDeskViewer.exe";
                        if (!isOldFileLocked) { exeName = "HelpDeskViewer.exe"; }
                        else
                        {
                            string randomString = RandomString(4);
                            exeName = "HelpDekViewer_" + randomString + ".exe";
                        }
                    }
                    else
                    {
                        DownloadURL = SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.RemotePC);

                        try
                        {
                            Log.WriteErrorLog(DownloadURL);
                        }
                        catch (Exception ex) { }

                        if (!isOldFileLocked) { exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".exe"; }
                        else
                        {
                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".tmp");
                                if (fileExist.Length != 0)
                                {
                                    Log.WriteErrorLog("Already one build installation in progress");
                                    Close();
                                    System.Environment.Exit(0);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePC.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            try
                            {
                                fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "1");
                                if (fileExist.Length != 0)
                                {
                                    Close();
                                    System.Environment.Exit(0);
                                    Log.WriteErrorLog("Already one build installation in progress - 1");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("Exception @ Killing RemotePC1.tmp [" + ex.ToString() + "]");
                                Application.Current.Shutdown();
                            }

                            string randomString = RandomString(4);
                            exeName = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "_" + randomString + ".exe";
                        }
                    }
                }
                #endregion
                // A malformed DownloadURL makes the Uri constructor throw, which the general catch
                // turns into a shutdown. Both handlers are attached before DownloadFileAsync, so
                // none of the client's events can fire unobserved.
                downloadUri = new Uri(DownloadURL);
                client.DownloadProgressChanged += WebClientDownloadProgressChanged;
                client.DownloadFileCompleted += Client_DownloadFileCompleted;

                if (App.strProductname == "HelpDesk")
                {
                    // DownloadFileAsync returns at once, and the transfer continues in the
                    // background. Because it is started from this UI handler, WebClient raises its
                    // progress and completion events through the UI thread's synchronization
                    // context.
                    client.DownloadFileAsync(downloadUri, App.dataPath + "\\HelpDesk\\" + exeName);
                }
                else
                {
                    client.DownloadFileAsync(downloadUri, App.dataPath + "RemotePC\\" + exeName);
                    Log.WriteErrorLog(" Download Setup Path[" + App.dataPath + "RemotePC\\" + exeName + "]");
                }
            }
            catch (WebException ex)
            {

                // Only a WebException thrown synchronously by this method reaches here. Errors
                // during the asynchronous transfer arrive instead as e.Error in the completion
                // handler. For a status other than 404, or no response at all, nothing is done and
                // the window stays open.
                if ((ex.Response as HttpWebResponse)?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    Log.WriteErrorLog(" Exception in - DownloadFileAsync[" + ex.ToString() + "]");
                    client.CancelAsync();
                    client.Dispose();
                    Application.Current.Shutdown();
                    Close();
                }
            }
            catch (Exception ex)
            {

                // Any other exception, including one from the INI reads or directory work, cancels
                // and disposes the client before shutting down.
                Log.WriteErrorLog(" Exception in - button_Click" + ex.ToString());
                client.CancelAsync();
                client.Dispose();
                Application.Current.Shutdown();
                Close();
            }
        }

        /// <summary>
        /// Completion handler for the main setup download. An error logs the failure and shuts the
        /// application down on the UI thread. Otherwise both handlers are detached from the client
        /// and callOnDownloadComplete carries on with the install.
        /// </summary>
        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.WriteErrorLog(" Client_DownloadFileCompleted " + e.Error.ToString());
                System.Windows.Application.Current?.Dispatcher?.Invoke(new Action(() =>
                {
                    Application.Current.Shutdown();
                    Close();
                    return;
                }));


                return;
            }

            if (sender is WebClient)
            {
                ((WebClient)sender).DownloadFileCompleted -= Client_DownloadFileCompleted;
                ((WebClient)sender).DownloadProgressChanged -= WebClientDownloadProgressChanged;
            }

            callOnDownloadComplete();
        }

        /// <summary>
        /// Runs after a successful setup download. It shows an "upgrading" label and exits the
        /// process if another installer appears to be running. It may set AutoUpdateConfigure,
        /// calls InstallRemotePC, then writes RememberAutoLogin=1. Any exception ends the process
        /// with exit code 0.
        /// </summary>
        private void callOnDownloadComplete()
        {
            var ini = new IniFile("RPCSettings.ini");
            Process[] fileExist;
            try
            {
                // The label uses the file name up to its first dot; for example, exeName
                // "HelpDesk.exe" shows "HelpDesk".
                string silentexeName = exeName.Substring(0, exeName.IndexOf('.'));
                Progress.Text = RPCDownloader.Properties.strings.String_Upgrading + silentexeName + "...";
                Cancel.Visibility = Visibility.Collapsed;

                // Four separate checks, for the full-setup and host-setup names each with ".tmp"
                // and with "1". A match on any of them exits the process before the new setup is
                // launched.
                try
                {
                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + ".tmp");
                    if (fileExist.Length != 0)
                    {
                        Log.WriteErrorLog("Already one build installation in progress - InstallRemotePC");
                        Close();
                        System.Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Killing RemotePC.tmp (InstallRemotePC) [" + ex.ToString() + "]");
                    Application.Current.Shutdown();
                }

                try
                {
                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.FullSetup) + "1");
                    if (fileExist.Length != 0)
                    {
                        Close();
                        System.Environment.Exit(0);
                        Log.WriteErrorLog("Already one build installation in progress - InstallRemotePC");
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Killing RemotePC1.tmp (InstallRemotePC) [" + ex.ToString() + "]");
                    Application.Current.Shutdown();
                }

                try
                {
                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + ".tmp");
                    if (fileExist.Length != 0)
                    {
                        Log.WriteErrorLog("Already one build (RemotePCHost.tmp)installation in progress - InstallRemotePC");
                        Close();
                        System.Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Killing (InstallRemotePC) RemotePCHost.tmp [" + ex.ToString() + "]");
                    Application.Current.Shutdown();
                }

                try
                {
                    fileExist = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostSetup) + "1");
                    if (fileExist.Length != 0)
                    {
                        Close();
                        System.Environment.Exit(0);
                        Log.WriteErrorLog("Already one build (RemotePCHost) installation in progress -InstallRemotePC");
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Killing (InstallRemotePC) RemotePC1.tmp [" + ex.ToString() + "]");
                    Application.Current.Shutdown();
                }

                // AutoUpdateConfigure=1 is written only when ServiceType, trimmed, is "2" or "3"
                // and ServiceStarted, trimmed, is "1". In all other cases the existing value is
                // left untouched.
                if ((ini.Read("ServiceType", "General Settings").Trim() == "2") || ((ini.Read("ServiceType", "General Settings").Trim() == "3")))
                {
                    if (ini.Read("ServiceStarted", "General Settings").Trim() == "1")
                    {
                        ini.Write("AutoUpdateConfigure", "1", "General Settings");
                        Log.WriteErrorLog("AutoUpdateConfigure is true");
                    }
                }

                Log.WriteErrorLog("Before Calling InstallRemotePC");
                // InstallRemotePC closes the window, but Close does not stop this method, so
                // RememberAutoLogin is still written afterwards.
                InstallRemotePC();
                Log.WriteErrorLog(" After installed");
                ini.Write("RememberAutoLogin", "1", "General Settings");
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - Client_DownloadFileCompleted" + ex.ToString());
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// Shared progress handler for both downloads. A report of 42 shows String_Downloading
        /// followed by "42%". It makes Cancel visible, and the completion paths collapse it again.
        /// </summary>
        private void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Progress.Text = RPCDownloader.Properties.strings.String_Downloading + e.ProgressPercentage.ToString() + "%";
                Cancel.Visibility = Visibility.Visible;
                if (e.ProgressPercentage == 100)
                {
                    // The final label is logged when the reported percentage reaches 100.
                    Log.WriteErrorLog("Downloading RPC setup [" + Progress.Text + "]");
                }
            }

            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @  WebClientDownloadProgressChanged [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Launches the downloaded setup with quiet-install switches after writing RemoteUpdate=1
        /// to RPCSettings.ini; the flag is written before Process.Start in both branches. If the
        /// file is missing, only a log entry is made and no flag is set. The window is closed on
        /// every path, including after an exception.
        /// </summary>
        private void InstallRemotePC()
        {
            try
            {
                Log.WriteErrorLog("start InstallRemotePC");
                var ini = new IniFile("Path.INI");
                // The data path is re-read from Path.INI, so a change made to the file since the
                // download started is used here.
                App.dataPath = ini.Read("path", "Path");
                if (App.strProductname == "HelpDesk")
                {
                    if (File.Exists(App.dataPath + "HelpDesk\\" + exeName))
                    {
                        var start = new ProcessStartInfo();
                        start.FileName = App.dataPath + "\\HelpDesk\\" + exeName;
                        start.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";

                        var ini1 = new IniFile("RPCSettings.ini");
                        ini1.Write("RemoteUpdate", "1", "General Settings");

                        Process.Start(start);
                    }
                    else
                    {
                        Log.WriteErrorLog(" Download error in - InstallHelpDesk");
                    }
                }
                else
                {
                    Log.WriteErrorLog(App.dataPath + "RemotePC\\" + exeName);
                    if (File.Exists(App.dataPath + "RemotePC\\" + exeName))
                    {
                        var ini1 = new IniFile("RPCSettings.ini");
                        ini1.Write("RemoteUpdate", "1", "General Settings");

                        var start = new ProcessStartInfo();
                        start.FileName = App.dataPath + "\\RemotePC\\" + exeName;
                        start.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Process.Start(start);
                    }
                    else
                    {
                        Log.WriteErrorLog(" Download error in - InstallRemotePC");
                    }
                }
                this.Close();
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - InstallRemotePC" + ex.ToString());
                this.Close();
            }
        }

        #endregion INITIAL

        #region Web_Client
        /// <summary>
        /// DragMove lets the borderless window be dragged from any point. It throws
        /// InvalidOperationException when the left button is no longer pressed, which the empty
        /// catch absorbs.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception ex) { }
        }
        #endregion Web_Client

        #region Validations

        /// <summary>
        /// Certificate callback installed process-wide through ServicePointManager. It accepts a
        /// certificate only when SslPolicyErrors is None. Otherwise it returns false, which fails
        /// the request, and it also starts an application shutdown. The callback can run off the UI
        /// thread, so the shutdown goes through the dispatcher.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            try
            {
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    Log.WriteErrorLog("Certificate validation success");
                    return true;
                }

                Log.WriteErrorLog("Certificate validation error");
                System.Windows.Application.Current?.Dispatcher?.Invoke(new Action(() =>
                {
                    Application.Current.Shutdown();
                    return;
                }));
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ ValidateServerCertificate [" + ex.ToString() + "]");
            }

            return false;
        }

        /// <summary>
        /// Reads one registry value. All three arguments have leading and trailing backslashes
        /// trimmed, so "\HKEY_CURRENT_USER\" becomes "HKEY_CURRENT_USER". The hive name is matched
        /// case-insensitively through ToUpper. An unknown hive, a missing key or value, or any
        /// exception, including a null argument, gives null.
        /// </summary>
        public static object ReadFromRegistry(string strPredefinedKey, string strKeyName, string strValueName)
        {
            object oValue = null;
            RegistryKey oRegKey = null;

            try
            {
                char[] trimChar = new char[] { '\\' };
                strPredefinedKey = strPredefinedKey.Trim(trimChar);
                strKeyName = strKeyName.Trim(trimChar);
                strValueName = strValueName.Trim(trimChar);

                switch (strPredefinedKey.ToUpper())
                {
                    case "HKEY_CURRENT_USER":
                        oRegKey = Registry.CurrentUser;
                        break;
                    case "HKEY_LOCAL_MACHINE":
                        oRegKey = Registry.LocalMachine;
                        break;
                    case "HKEY_CLASSES_ROOT":
                        oRegKey = Registry.ClassesRoot;
                        break;
                    case "HKEY_USERS":
                        oRegKey = Registry.Users;
                        break;
                    case "HKEY_CURRENT_CONFIG":
                        oRegKey = Registry.CurrentConfig;
                        break;
                    default:
                        return null;
                }

                // OpenSubKey with only a name opens the key read-only and returns null when the
                // key does not exist.
                RegistryKey subKey = oRegKey.OpenSubKey(strKeyName);

                if (subKey != null)
                {
                    oValue = subKey.GetValue(strValueName);
                    subKey.Close();
                    subKey = null;
                }

                if (oRegKey != null)
                {
                    oRegKey.Close();
                    oRegKey = null;
                }

                return oValue;
            }
            catch (Exception ex)
            {
                if (oRegKey != null)
                {
                    oRegKey.Close();
                    oRegKey = null;
                }

                return null;
            }
        }

        public  bool FetchConfiguredProxyDetails()
        {


            bool retVal = true;
            var ini = new IniFile("RPCSettings.ini");

            try
            {
                // ProxyEnable is read from HKEY_CURRENT_USER first; HKEY_LOCAL_MACHINE is tried
                // only when the current user has no such value.
                object Val = ReadFromRegistry("HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyEnable");
                if (Val == null)
                    Val = ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyEnable");

                if (Val != null)
                {
                    // The value is converted from its string form, so a non-numeric value throws
                    // FormatException, reaches the catch and yields false.
                    if (Convert.ToInt32(Val.ToString()) == 0)
                    {
                        retVal = false;
                    }
                    else if (Convert.ToInt32(Val.ToString()) > 0)
                    {
                        // PAddress holds the ProxyServer address; an empty one means no proxy.
                        string PAddress = GetProxyIPFromRegistry();
                        // GetProxyIPFromRegistry reads only the current user's settings. So when
                        // ProxyEnable came from HKEY_LOCAL_MACHINE, the address is empty and the
                        // result is false. A null address makes Trim throw, which also ends in
                        // false.
                        if (PAddress.Trim() == "")
                        {
                            retVal = false;
                        }
                        else if (PAddress.Contains("http") == false)
                        {
                            // Only addresses without "http" are parsed. One that contains it
                            // writes nothing here, and the method still returns true.
                            if (PAddress.Contains(":") == true)
                            {
                                // The address is split at its first colon, so with more than one
                                // colon everything after the first goes into the port.
                                int colon = PAddress.IndexOf(":");
                                string IP = PAddress.Substring(0, colon);
                                string Port = PAddress.Substring(colon + 1, PAddress.Length - colon - 1);

                                ini.Write("proxyip", IP, "Proxy Settings");
                                ini.Write("proxyport", Port, "Proxy Settings");
                                ini.Write("proxytype", "1", "Proxy Settings");  //if proxy type is one then proxy server without protocol; proxy type is two then
                                                                                // with http.

                            }
                            else
                            {
                                // With no colon, IndexOf returns -1 and Substring throws. That
                                // lands in the catch, so the proxy settings end up cleared.
                                int colon = PAddress.IndexOf(":");
                                string IP = PAddress.Substring(0, colon);
                                string Port = PAddress.Substring(colon + 1, PAddress.Length - colon - 1);

                                ini.Write("proxyip", IP, "Proxy Settings");
                                ini.Write("proxyport", Port, "Proxy Settings");
                                ini.Write("proxytype", "1", "Proxy Settings");  //if proxy type is one then proxy server without protocol; proxy type is two then
                                                                                // with http.
                            }
                        }
                    }
                }
                else
                {
                    retVal = false;

                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ GetProxyFromIE : " + ex.ToString());
                retVal = false;
            }

            // A false result overwrites every proxy field, including username, password and
            // IsProxyCredentialsEnabled, so values written by an earlier run do not remain.
            if (retVal == false)
            {
                ini.Write("proxyip", "", "Proxy Settings");
                ini.Write("proxyport", "", "Proxy Settings");
                ini.Write("proxytype", "0", "Proxy Settings");
                ini.Write("username", "", "Proxy Settings");
                ini.Write("password", "", "Proxy Settings");
                ini.Write("IsProxyCredentialsEnabled", "false", "Proxy Settings");
            }

            return retVal;

        }
        /// <summary>
        /// Returns the current user's ProxyServer value only when ProxyEnable is stored as a DWORD
        /// equal to exactly 1. Any other ProxyEnable value or type, a missing key, or an exception
        /// gives an empty string. A ProxyServer value that is not a string gives null.
        /// </summary>
        public  string GetProxyIPFromRegistry()
        {
            string proxy = string.Empty;

            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings"))
                {
                    if (registryKey != null)
                    {
                        object proxyEnable = registryKey.GetValue("ProxyEnable");
                        object proxyServer = registryKey.GetValue("ProxyServer");

                        if (proxyEnable is int && (int)proxyEnable == 1)
                        {
                            proxy = proxyServer as string;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ GPR [" + ex.ToString() + "]");
            }

            return proxy;
        }

        #endregion Validations
        /// <summary>
        /// Places the window at the bottom-right of the work area, which excludes the taskbar. With
        /// a work area ending at 1920 and 1040 and a window of 300 by 150, Left is 1620 and Top is
        /// 890.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
                if (App.b360)
                {
                    // When App.b360 is set, a fixed 260 is used in place of the window's Width for
                    // the horizontal offset.
                    this.Left = workingArea.Right-260;  //  for 360 DPI screen
                }
                else
                {
                    this.Left = (workingArea.Right - this.Width);
                }
                this.Top = (workingArea.Bottom - this.Height);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ Window_Loaded [" + ex.ToString() + "]");
            }
        }

        public object FmpegExe_DownloadFileCompleted { get; private set; }

        #region Get Version
        /// <summary>
        /// Fetches a JSON document from url and returns its version number. For HelpDesk it reads
        /// message.versionNumber; for other products it reads a top-level versionNumber. Any
        /// failure returns an empty string: an error status (which makes GetResponse throw a
        /// WebException), invalid JSON, or a null message.
        /// </summary>
        private string GetRPCVersion(string url)
        {
            string version = string.Empty;
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    Stream stream = resp.GetResponseStream();
                    // The body is always decoded as UTF-8, whatever charset the response declares.
                    Encoding enc = Encoding.GetEncoding("utf-8");
                    StreamReader loResponseStream = new StreamReader(stream, enc);
                    string sResults = loResponseStream.ReadToEnd();
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    if (App.strProductname == "HelpDesk")
                    {
                        version = serializer.Deserialize<HelpDeskVersionDetails>(sResults).message.versionNumber;
                    }
                    else
                    {
                        version = serializer.Deserialize<VersionDetails>(sResults).versionNumber;
                    }

                    // When deserialising throws, these closes are skipped, and the using block
                    // closes the response and with it the reader's stream.
                    resp.Close();
                    loResponseStream.Close();
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception in - GetRPCVersion --- " + ex.ToString());
            }
            return version;
        }

        #endregion Get Version

        /// <summary>
        /// Exits the process at once with code 0, abandoning any download in progress without
        /// running the completion handlers.
        /// </summary>
        private void Cancel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Environment.Exit(0);
        }

        private void Cancel_MouseEnter(object sender, MouseEventArgs e)
        {
            // Swaps the close button's image on hover; the relative URI is resolved against the
            // application's resources, and MouseLeave restores the other image.
            Cancel.Source = new BitmapImage(new Uri(@"/windows_close-btn-hover_over.png", UriKind.Relative));
        }

        private void Cancel_MouseLeave(object sender, MouseEventArgs e)
        {
            Cancel.Source = new BitmapImage(new Uri(@"/windows_close-btn-hvr.png", UriKind.Relative));
        }
    }
}
