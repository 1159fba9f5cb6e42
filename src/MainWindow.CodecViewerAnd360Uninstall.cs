/*
 * Downloads, installs and removes helper components for the application, and starts, stops or
 * kills its Windows services, all as partial MainWindow methods that usually end the whole process
 * with Environment.Exit. The installer path runs in order: CallCodecViewerDownload queues
 * DownloadCodecViewer on the dispatcher. That method prepares a Codec folder under the data path
 * from Path.INI, picks the installer name in the shared exeName field and starts an async
 * download. The completion handler then calls InstallCodecViewerBuild, which runs that same file
 * silently and records the result in RPCSettings.ini. The uninstall methods find an uninstaller
 * through the registry or fixed fallback files, write flag7 as "0", signal a named system event
 * and exit. Version helpers compare dotted version strings, and DownloadPdfdll reuses or fetches a
 * dll into the application folder.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Net.Security;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace RPCDownloader
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Execute command asynchronously
        /// </summary>
        /// <param name="sCommand"></param>
        private void ExecuteCommand(string sCommand)
        {
            try
            {
                // The caller's command text goes after cmd's /K switch, which runs the command and
                // then leaves the shell running instead of closing it.
                string cmd_exe = @"/user:Administrator cmd /K " + sCommand;

                System.Diagnostics.Process process = new System.Diagnostics.Process();
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procStartInfo.CreateNoWindow = true;

                procStartInfo.FileName = "cmd.exe";
                // The runas verb asks the shell to start cmd.exe elevated, so Windows may show an
                // elevation prompt. A declined prompt makes Start throw, and the catch below only
                // logs it.
                procStartInfo.Verb = "runas";
                procStartInfo.Arguments = cmd_exe;
                process.StartInfo = procStartInfo;
                process.Start();

                // This is reached only when Start succeeded. The new process id is added to the
                // shared ProcessIDList.
                ProcessIDList.Add(process.Id);
            }
            catch (Exception e1)
            {
                Log.WriteErrorLog("[Exception]" + DateTime.Now.ToString() + "[ExecuteCommand - " + e1.ToString() + "]");
            }
        }

        /***********************************************************
        * Start RPC Service
        ***********************************************************/

        public static void StartService()
        {
            Log.WriteErrorLog( "Service Configured State - Service going to restart");
            // The service name comes from the product mapping for the RPC entry, so the same loop
            // serves whichever product variant is configured.
            string ServiceName = SetupProductTypeMapping.GetInstance.GetServiceName(ServiceNameEnum.RPC);
            ServiceController service = new ServiceController(ServiceName);

            try
            {
                // i counts failed status checks, and the loop ends on Running or once i reaches
                // 120. Each round sleeps 5 s before the check and 5 s after a failed one. The
                // worst case is 121 checks, about 121×5 + 120×5 = 1205 s (roughly 20 minutes),
                // plus 10 s for each round whose Start threw.
                int i = 0;
                while (true)
                {
                    try
                    {
                        // Start throws if the service is already running or starting; the catch
                        // absorbs that, and the status check below still decides success.
                        service.Start();
                    }
                    catch (Exception Ex)
                    {
                        Log.WriteErrorLog( "Exception @ starting service [" + Ex.ToString() + "]");
                        Thread.Sleep(10000);
                        // After a failed start the code waits 10 s and refreshes the cached
                        // status. It retries Start only if the service is still stopped. An
                        // exception from this retry is not caught here and ends the whole loop
                        // through the outer catch.
                        service.Refresh();
                        if (service.Status == ServiceControllerStatus.Stopped)
                            service.Start();
                    }
                    Thread.Sleep(5000);
                    // ServiceController caches Status, so Refresh is required before each check,
                    // or the loop would keep seeing the old value.
                    service.Refresh();
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        Log.WriteErrorLog( "Service Stared Successfully");
                        break;
                    }
                    else
                    {
                        if (i >= 120)
                        {
                            Log.WriteErrorLog( "RPCService start failed... to start");
                            break;
                        }
                        else
                        {
                            Log.WriteErrorLog( "retrying to start and count [" + i.ToString() + "]");
                            i++;
                            Thread.Sleep(5000);
                        }
                    }
                }
            }
            catch (Exception Exx)
            {
                Log.WriteErrorLog( "Exception while restart [" + Exx.ToString() + "]");
            }
        }

        /***********************************************************
        * Download Codec Viewer 
        ***********************************************************/

        private void CallCodecViewerDownload()
        {
            try
            {
                Log.WriteErrorLog("Inside CallCodecViewerDownload");
                // BeginInvoke only queues DownloadCodecViewer on the UI thread and returns at
                // once. Exceptions thrown inside the delegate never reach this catch, which covers
                // only a failure to queue.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                    {
                        DownloadCodecViewer();
                    }));
            }
            catch (Exception e1)
            {
                // Failing to queue the download ends the process with exit code 0.
                Environment.Exit(0);
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void DownloadCodecViewer()
        {
            try
            {
                bool isFileLocked = false;
                // Both settings are process-wide, so they also apply to every later
                // ServicePointManager-based request in this process, not only this download.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

                // The data path is read again from the "path" key in the "Path" section each time,
                // so a change to Path.INI takes effect on the next call.
                IniFile pathIni = new IniFile("Path.INI");
                App.dataPath = pathIni.Read("path", "Path");

                if (!Directory.Exists(App.dataPath))
                {
                    // When the data path does not exist, creating its Codec subfolder also creates
                    // the missing parent folders.
                    Directory.CreateDirectory(App.dataPath + @"\Codec");
                }
                else
                {
                    if (Directory.Exists(App.dataPath + @"\Codec"))
                    {
                        // Old installers are removed so the new download gets the plain name.
                        // File.Delete does not throw for a missing file, so only real failures,
                        // such as a file in use, set isFileLocked.
                        try { File.Delete(App.dataPath + @"\Codec\RemotePCPerfViewer.exe"); }
                        catch (Exception Ex) { isFileLocked = true; Log.WriteErrorLog(" Exception While Deleteing existing RemotePCPerfViewer exe [" + Ex.ToString() + "]"); }
                        try { File.Delete(App.dataPath + @"\Codec\RemotePCPerformance.exe"); }
                        catch (Exception Ex) { isFileLocked = true; Log.WriteErrorLog(" Exception While Deleteing existing RemotePCPerformance exe [" + Ex.ToString() + "]"); }
                    }
                    else
                    {
                        Directory.CreateDirectory(App.dataPath + @"\Codec");
                    }
                }

                // exeName is a shared field that InstallCodecViewerBuild reads later, so both
                // methods must agree on it. If a delete failed, a random 4-character suffix avoids
                // the locked file; for example, suffix a7k2 gives a name ending in "a7k2.exe".
                if (!isFileLocked)
                {
                    exeName = "RemotePCPerformance.exe";
                }
                else
                {
                    string num = RandomString(4);
                    exeName = "RemotePCPerformance" + num + ".exe";
                }

                WebClient codecViewerClient = new WebClient();
                Uri CodecViewerUri = new Uri("https://static.example/downloads/perf/RemotePCPerformance.exe");
                codecViewerClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientCodecViewerDownloadProgressChanged);
                codecViewerClient.DownloadFileCompleted += new AsyncCompletedEventHandler(CodecViewer_DownloadFileCompleted);
                // DownloadFileAsync returns immediately. The outcome arrives in
                // CodecViewer_DownloadFileCompleted, and progress arrives in
                // WebClientCodecViewerDownloadProgressChanged.
                codecViewerClient.DownloadFileAsync(CodecViewerUri, App.dataPath + @"\Codec\" + exeName);
            }
            catch (Exception Ex)
            {
                Log.WriteErrorLog("Exception @ DownloadCodecViewer " + Ex.ToString());
            }
        }

        private void CodecViewer_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed or cancelled download ends the application through the dispatcher. The
            // null-conditional calls skip this if no Application or dispatcher exists.
            if (e.Error != null)
            {
                Log.WriteErrorLog("CodecViewer Download Error " + e.Error.ToString());
                System.Windows.Application.Current?.Dispatcher?.Invoke(new Action(() =>
                {
                    System.Windows.Application.Current.Shutdown();
                    this.Close();
                }));
            }
            else
            {
                // The handlers are detached so the finished client no longer holds references into
                // this window.
                if (sender is System.Net.WebClient)
                {
                    (sender as System.Net.WebClient).DownloadProgressChanged -= WebClientCodecViewerDownloadProgressChanged;
                    (sender as System.Net.WebClient).DownloadFileCompleted -= CodecViewer_DownloadFileCompleted;
                }

                Log.WriteErrorLog("CodecViewer Download completed, going to install");
                // WebClient raises this event on the context that started the download, here the
                // UI thread. The install below, including its wait for setup to exit, therefore
                // blocks the UI thread.
                InstallCodecViewerBuild();
            }
        }

        /***********************************************************
        * Install CodecViewer 
        ***********************************************************/

        private void InstallCodecViewerBuild()
        {            
            try
            {
                IniFile pathIni = new IniFile("Path.INI");
                // The path is reread rather than taken from DownloadCodecViewer, so both methods
                // build the same Codec folder only while Path.INI is unchanged.
                App.dataPath = pathIni.Read("path", "Path");

                IniFile iniReader = new IniFile("RPCSettings.ini");
                string RPCType = iniReader.Read("RPCType", "General Settings");
                string CodecViewerInstallPath = string.Empty;

                string programFiles86String = string.Empty;
                programFiles86String = ProgramFilesx86();

                // Only the exact value "viewer" picks the viewer install folder; any other value,
                // including an empty one, picks the host folder.
                if (RPCType == "viewer")
                {
                    CodecViewerInstallPath = programFiles86String + @"\RemotePC Viewer\RemotePCPerformance";
                }
                else
                {
                    CodecViewerInstallPath = programFiles86String + @"\RemotePC\RemotePCPerformance";
                }

                // exeName must already have been set by DownloadCodecViewer; the existence check
                // covers a file that was removed or never written.
                if (File.Exists(App.dataPath + @"\Codec\" + exeName))
                {
                    ProcessStartInfo CodecViewerprocessInfo = new ProcessStartInfo();
                    CodecViewerprocessInfo.FileName = App.dataPath + @"\Codec\" + exeName;
                    // The setup is passed switches for silent, viewer-only installation and a /D=
                    // destination folder taken from the RPCType choice above.
                    CodecViewerprocessInfo.Arguments = " /S /ViewerOnly /D=" + CodecViewerInstallPath;
                    Process CodecViewerProcess = Process.Start(CodecViewerprocessInfo);
                    Log.WriteErrorLog(" CodecViewer setup arguments [" + CodecViewerprocessInfo.Arguments + "]");
                    // WaitForExit blocks until the setup process ends, so the exit code below is
                    // final.
                    CodecViewerProcess.WaitForExit();

                    // Only exit code 0 records the web version and the installed flag in the
                    // "Codec" section. Any other code is just logged, so the installed flag is
                    // left as it was.
                    if (CodecViewerProcess.ExitCode == 0)
                    {
                        iniReader.Write("CodecViewerVersion", App.CodecViewerWebversion, "Codec");
                        iniReader.Write("codecViewer_installed", "1", "Codec");
                        Log.WriteErrorLog(" CodecViewer setup installed successfully ");
                    }
                    else
                    {
                        Log.WriteErrorLog(" CodecViewer setup failed, exit code [" + CodecViewerProcess.ExitCode.ToString() + "]");
                    }
                    // Success and failure both close the window and end the process. Nothing after
                    // this method runs on these paths.
                    this.Close();
                    Environment.Exit(0);
                }
                else
                {
                    Log.WriteErrorLog(" Codec setup not available, not able to install ");
                    this.Close();
                    Environment.Exit(0);
                }
            }
            catch (Exception e1)
            {
                Log.WriteErrorLog(" Exception @ InstallcodeBuild [" + e1.ToString() + "]");
                // An exception anywhere in the install also ends the process with exit code 0,
                // without updating the ini.
                Environment.Exit(0);
            }
        }

        /***********************************************************
        * Uninstalling and Installing BriveDor360
        ***********************************************************/
        /// <summary>
        ///Install BriveDor360 through RPCDownloader exe
        /// </summary>
        private void BriveDor360Install()
        {
            try
            {
                Log.WriteErrorLog("Before Download360 call");
                // The UI changes and Download360 are queued to the UI thread. The "After" log line
                // below therefore runs before the queued work starts.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                 {
                     // The window is collapsed and narrowed to 250 before the download begins;
                     // Refresh is called on the panels so the layout changes take effect.
                     this.Visibility = Visibility.Collapsed;
                     Information.Margin = new Thickness(50, 20, 0, 0);
                     Refresh(ProgressPanel);
                     Refresh(Information);
                     this.Width = 250;
                     Download360();
                 }));
                Log.WriteErrorLog("After Download360 call");
            }
            catch (Exception e1)
            {
                // Only a failure to queue the work reaches here. It records failure as flag7 "2"
                // and signals the same event as the uninstall paths.
                Log.WriteErrorLog("Exception @ BriveDor360Install [" + e1.ToString() + "]");
                IniFile ini = new IniFile("RPCSettings.ini");
                // The Username from RegSettings is used as the ini section name under which flag7
                // is stored.
                string username = ini.Read("Username", "RegSettings");
                ini.Write("flag7", "2", username);
                Log.WriteErrorLog("BriveDor360 Setup installation not succeded");
                UpdateFlag7("2",string.Empty);
                // The named manual-reset event is created or opened with initial state false. Set
                // leaves it signalled for any process waiting on that name until someone resets
                // it.
                EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                eventFor360ToService.Set();

                Log.WriteErrorLog("Cloudbackupjson null, so closing exe");
                Thread.Sleep(2000);
                Close();
                Environment.Exit(0);
            }
        }

        private void Uninstall360FromUninst()
        {
            // The user name decides which ini section holds flag7. For "host" it reads
            // RegSettings; if that is empty, HostUser "0" or empty selects RPCEnterprise and
            // anything else selects DesktopIconClick. Every other product type reads
            // DesktopIconClick.
            IniFile iniReader = new IniFile("RPCSettings.ini");
            string sProductType = iniReader.Read("RPCType", "General Settings");
            string hostUser = iniReader.Read("HostUser", "General Settings");
            string name = string.Empty;
            if (sProductType == "host")
            {
                name = iniReader.Read("Username", "RegSettings");
                if (string.IsNullOrEmpty(name))
                {
                    if (hostUser == "0" || string.IsNullOrEmpty(hostUser))
                        name = iniReader.Read("Username", "RPCEnterprise");
                    else
                        name = iniReader.Read("Username", "DesktopIconClick");
                }
            }
            else
            {
                 name = iniReader.Read("Username", "DesktopIconClick");
            }

            Log.WriteErrorLog("Username [" + name + "] ProductType [" + sProductType + "]");

            ProcessStartInfo briveDor360UninstProc = new ProcessStartInfo();
            string programFiles86String = string.Empty;
            programFiles86String = ProgramFilesx86();

            string UninstallStrPath = string.Empty;

            try
            {
                string key = string.Empty;

                // On 64-bit Windows the key is opened under WOW6432Node, the 32-bit registry view,
                // so the same entry is found from either process bitness.
                if (Environment.Is64BitOperatingSystem)
                {
                    key = @"SOFTWARE\WOW6432Node\IDRIVEW\";
                }
                else
                {
                    key = @"SOFTWARE\IDRIVEW\";
                }

                // OpenSubKey returns null for a missing key, which is handled by the else branch
                // below rather than the catch.
                using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    if (registryKey != null)
                    {
                        object uninstPath = registryKey.GetValue("UninstallString");
                        if(uninstPath != null)
                        {
                            UninstallStrPath = uninstPath.ToString();
                            briveDor360UninstProc.FileName = UninstallStrPath;
                            briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                            // Process.Start does not wait for the uninstaller, so flag7 and the
                            // event are updated while it may still be running.
                            Process.Start(briveDor360UninstProc);

                            // flag7 is set to "0" and the event is signalled in every branch,
                            // whether or not an uninstaller was found.
                            iniReader.Write("flag7", "0", name);
                            Log.WriteErrorLog("Updated flag7 value 0 in ini");
                            UpdateFlag7("0",string.Empty);
                            EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                            eventFor360ToService.Set();

                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                            {
                                this.Close();
                            }));
                            // Each branch ends the process here, so callers never get control back
                            // from this method.
                            Environment.Exit(0);
                        }
                        else
                        {
                            iniReader.Write("flag7", "0", name);
                            Log.WriteErrorLog("Updated flag7 value 0 in ini");
                            UpdateFlag7("0",string.Empty);
                            EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                            eventFor360ToService.Set();
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                            {
                                this.Close();
                                System.Windows.Application.Current.Shutdown();
                            }));
                            Environment.Exit(0);
                        }                        
                    }
                    else
                    {
                        iniReader.Write("flag7", "0", name);
                        Log.WriteErrorLog("Updated flag7 value 0 in ini");
                        UpdateFlag7("0",string.Empty);
                        EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                        eventFor360ToService.Set();
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                        {
                            this.Close();
                            System.Windows.Application.Current.Shutdown();
                        }));
                        Environment.Exit(0);
                    }
                }

            }
            catch (Exception e22)
            {
                // Exceptions from the registry read or from starting the registered uninstaller
                // land here, and the code falls back to fixed uninstaller files.
                Log.WriteErrorLog("Exception @ Open registry key [" + e22.ToString() +"]");

                string briveDor360Uninstaller0 = programFiles86String + @"\IDriveWindows\Uninstall\unins000.exe";
                string briveDor360Uninstaller1 = programFiles86String + @"\IDriveWindows\Uninstall\unins001.exe";
                string briveDor360Uninstaller2 = programFiles86String + @"\IDriveWindows\Uninstall\unins002.exe";

                // The highest-numbered uninstaller file is preferred: 002, then 001, then 000.
                if (File.Exists(briveDor360Uninstaller2))
                {
                    briveDor360UninstProc.FileName = briveDor360Uninstaller2;
                    briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                    Log.WriteErrorLog("BriveDor360 uninstalled 2");
                }
                else if (File.Exists(briveDor360Uninstaller1))
                {
                    briveDor360UninstProc.FileName = briveDor360Uninstaller1;
                    briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                    Log.WriteErrorLog("BriveDor360 uninstalled 1");
                }
                else
                {
                    // unins000.exe is chosen without an existence check. If it is missing,
                    // Process.Start below throws and the exception leaves this method.
                    briveDor360UninstProc.FileName = briveDor360Uninstaller0;
                    briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                    Log.WriteErrorLog("BriveDor360 uninstalled ");
                }
                Process.Start(briveDor360UninstProc);

                iniReader.Write("flag7", "0", name);
                Log.WriteErrorLog("Updated flag7 value 0 in ini");
                UpdateFlag7("0",string.Empty);
                EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                eventFor360ToService.Set();
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                {
                    this.Close();
                    System.Windows.Application.Current.Shutdown();
                }));
                Environment.Exit(0);
            }

        }

        /// <summary>
        /// Uninstalling 360
        /// </summary>
        private void Uninstall360()
        {
            // The user name is resolved with the same RegSettings / RPCEnterprise /
            // DesktopIconClick rules as in Uninstall360FromUninst.
            string key = string.Empty;
            string UninstallStrPath = string.Empty;
            IniFile iniReader = new IniFile("RPCSettings.ini");
            string sProductType = iniReader.Read("RPCType", "General Settings");
            string hostUser = iniReader.Read("HostUser", "General Settings");
            string name = string.Empty;
            if (sProductType == "host")
            {
                name = iniReader.Read("Username", "RegSettings");
                if (string.IsNullOrEmpty(name))
                {
                    if (hostUser == "0" || string.IsNullOrEmpty(hostUser))
                        name = iniReader.Read("Username", "RPCEnterprise");
                    else
                        name = iniReader.Read("Username", "DesktopIconClick");
                }
            }
            else
            {
                name = iniReader.Read("Username", "DesktopIconClick");
            }
            try
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    key = @"SOFTWARE\WOW6432Node\IDRIVEW\";
                }
                else
                {
                    key = @"SOFTWARE\IDRIVEW\";
                }

                // The lookup only fills UninstallStrPath. A missing key or a registry exception
                // leaves the path empty and continues. Only a present key without an
                // UninstallString value ends the process right here.
                using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    if (registryKey != null)
                    {
                        object uninstPath = registryKey.GetValue("UninstallString");
                        if (uninstPath != null)
                        {
                            UninstallStrPath = uninstPath.ToString();
                            Log.WriteErrorLog("BriveDor360 Uninstall Path [" + UninstallStrPath + "]");
                        }
                        else
                        {
                            iniReader.Write("flag7", "0", name);
                            Log.WriteErrorLog("Updated flag7 value 0 in ini");
                            UpdateFlag7("0",string.Empty);
                            EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                            eventFor360ToService.Set();
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                            {
                                this.Close();
                                System.Windows.Application.Current.Shutdown();
                            }));
                            // The process ends here, so the log line and return that follow are
                            // not reached.
                            Environment.Exit(0);
                            Log.WriteErrorLog("BriveDor360 not installed");
                            return;
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                Log.WriteErrorLog("Exception @ reading 360uninstall path from registry [" + e2.ToString() +"]");
            }
            Log.WriteErrorLog("Username [" + name + "] ProductType [" + sProductType + "]");

            ProcessStartInfo briveDor360UninstProc = new ProcessStartInfo();
            string programFiles86String = string.Empty;
            programFiles86String = ProgramFilesx86();
            try
            {
                try
                {
                    // This UI work is only queued. It shows the window, sets the thread culture,
                    // collapses the window again and refreshes the panels whenever the dispatcher
                    // gets to it.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Visibility = Visibility.Visible;
                        try
                        {
                            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;
                        }
                        catch (Exception e1)
                        {
                            Log.WriteErrorLog("Exception @ while showing information text [" + e1.ToString() + "]");
                        }
                        this.Visibility = Visibility.Collapsed;
                        Refresh(ProgressPanel);
                        Refresh(Information);
                        Refresh(this);
                    }));
                }
                catch (Exception e22)
                {
                    Log.WriteErrorLog("Exception @ showing uninstall UI [" + e22.ToString() + "]");
                }

                Log.WriteErrorLog("Downloder launched for BriveDor360 uninstall");
                
                try
                {
                    // A non-empty path runs the registered uninstaller silently. An empty path,
                    // from a missing key or a failed registry read, skips straight to resetting
                    // flag7 and signalling.
                    if (!string.IsNullOrEmpty(UninstallStrPath))
                    {
                        // Here flag7 is written before the uninstaller starts, so it is already
                        // "0" even if Process.Start throws.
                        iniReader.Write("flag7", "0", name);
                        briveDor360UninstProc.FileName = UninstallStrPath;
                        briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Process.Start(briveDor360UninstProc);
                        Log.WriteErrorLog("Updated flag7 value 0 in ini");
                        UpdateFlag7("0",string.Empty);
                        EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                        eventFor360ToService.Set();

                        // The process sleeps 5 s after signalling, then exits.
                        Thread.Sleep(5000);
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                            {
                                        this.Close();
                            }));
                        Environment.Exit(0);
                    }
                    else
                    {
                        iniReader.Write("flag7", "0", name);
                        Log.WriteErrorLog("Updated flag7 value 0 in ini");
                        UpdateFlag7("0",string.Empty);
                        EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                        eventFor360ToService.Set();
                        Thread.Sleep(5000);
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                            {
                                this.Close();
                                System.Windows.Application.Current.Shutdown();
                            }));
                        Environment.Exit(0);
                    }
                }
                catch (Exception e2)
                {
                    // This catch sees failures from starting the registered uninstaller or from
                    // signalling. It falls back to the numbered uninstaller files and waits 10 s
                    // before exiting.
                    Log.WriteErrorLog("Exception @ Open registry key [" + e2.ToString() + "]");
                    
                    string briveDor360Uninstaller0 = programFiles86String + @"\IDriveWindows\Uninstall\unins000.exe";
                    string briveDor360Uninstaller1 = programFiles86String + @"\IDriveWindows\Uninstall\unins001.exe";
                    string briveDor360Uninstaller2 = programFiles86String + @"\IDriveWindows\Uninstall\unins002.exe";

                    if (File.Exists(briveDor360Uninstaller2))
                    {
                        briveDor360UninstProc.FileName = briveDor360Uninstaller2;
                        briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Log.WriteErrorLog("BriveDor360 uninstalled 2");
                    }
                    else if (File.Exists(briveDor360Uninstaller1))
                    {
                        briveDor360UninstProc.FileName = briveDor360Uninstaller1;
                        briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Log.WriteErrorLog("BriveDor360 uninstalled 1");
                    }
                    else
                    {
                        briveDor360UninstProc.FileName = briveDor360Uninstaller0;
                        briveDor360UninstProc.Arguments = @" /SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";
                        Log.WriteErrorLog("BriveDor360 uninstalled ");
                    }
                    // If none of the three files exists, unins000.exe is still started, and the
                    // resulting exception is handled by the outer catch, which exits.
                    Process.Start(briveDor360UninstProc);

                    iniReader.Write("flag7", "0", name);
                    Log.WriteErrorLog("Updated flag7 value 0 in ini");
                    UpdateFlag7("0",string.Empty);
                    EventWaitHandle eventFor360ToService = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                    eventFor360ToService.Set();
                    Thread.Sleep(10000);
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MethodInvoker(() =>
                        {
                            this.Close();
                            System.Windows.Application.Current.Shutdown();
                        }));
                    Environment.Exit(0);
                }
            }
            catch(Exception c)
            {
                // Despite its message, this catch handles anything thrown by the fallback branch
                // above, including a missing uninstaller, and ends the process.
                Log.WriteErrorLog("Exception while getting ProgramFilesx86 [" + c.ToString() + "]");
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Restarting RPC Service after CodecViewer/Host build inatallation complete
        /// </summary>
        public static void RestartService()
        {
            try
            {
               
                IniFile iniReader = new IniFile("RPCSettings.ini");
                // The configured case needs ServiceType "2" or "3" (compared after trimming)
                // together with ServiceStarted "1"; every other combination takes the else branch.
                if ((iniReader.Read("ServiceType", "General Settings").Trim() == "2"
                    || iniReader.Read("ServiceType", "General Settings").Trim() == "3")
                    && iniReader.Read("ServiceStarted", "General Settings").Trim() == "1")
                {
                    // While a session flag is "1", the process exits without touching the service.
                    if (iniReader.Read("InSession", "General Settings") == "1" || iniReader.Read("InstantInSession", "General Settings") == "1")
                    {
                        Log.WriteErrorLog("System Configured and it's in session, Skiping Service restart");
                        Environment.Exit(0);
                        System.Windows.Application.Current.Shutdown();
                    }
                    else
                    {
                        try
                        {
                            // Service processes are found by the executable name from the product
                            // mapping. The break means only the first match is killed, and an
                            // empty array does nothing.
                            Process[] Serviceprocess = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.Service));
                            for (int i = 0; i < Serviceprocess.Length; i++)
                            {
                                Serviceprocess[i].Kill();
                                Log.WriteErrorLog("Process Killed");
                                break;
                            }
                        }
                        catch (Exception e1)
                        {
                            Log.WriteErrorLog("Exception @ Restarting Service [" + e1.ToString() +"]");
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Outside the configured case the service process is killed
                        // unconditionally, with the same first-match rule.
                        Process[] Serviceprocess = Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.Service));
                        for (int i = 0; i < Serviceprocess.Length; i++)
                        {
                            Serviceprocess[i].Kill();
                            Log.WriteErrorLog("Process Killed - else");
                            break;
                        }
                    }                    
                    catch (Exception e11)
                    {
                        Log.WriteErrorLog("Exception @ Restarting Service [" + e11.ToString() + "]");
                    }
                }
            }
            catch(Exception e1)
            {
                Log.WriteErrorLog("Exception while restarting service [" + e1.ToString() + "]");
            }
        }

        public static void RestartViewerService(string ViewerServicename)
        {
            try
            {
                // The controller is disposed by the using block. A nonexistent service throws on
                // the Status read, and the inner catch logs it.
                using (ServiceController service = new ServiceController(ViewerServicename))
                {
                    try
                    {
                        // A service that is not stopped is stopped first and waited on, then
                        // started and waited on again. WaitForStatus has no timeout here, so a
                        // service that never reaches the state blocks this call.
                        if (service.Status != ServiceControllerStatus.Stopped)
                        {
                            service.Stop();
                            service.WaitForStatus(ServiceControllerStatus.Stopped);
                        }
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running);
                    }
                    catch(Exception e1)
                    {
                        Log.WriteErrorLog("Exception @ RVS [" + e1.ToString() + "]");
                    }
                }
            }
            catch (Exception e2)
            {
                Log.WriteErrorLog("Exception @ RVS outer [" + e2.ToString() + "]");
            }
        }

        /// <summary>
        /// Comparing local CodecViewer and RPCservice versions with web versions
        /// </summary>
        private int CompareVersionStrings(string webVersion, string LocalVersion)
        {
            // Returns 1 when webVersion is newer, -1 when LocalVersion is newer, 0 when equal. Any
            // exception also gives -1, for example null input, an empty part from "1..2", or a
            // non-numeric part such as "1.a".
            int result = -1;
            try
            {
                string[] version1 = webVersion.Split('.');
                string[] version2 = LocalVersion.Split('.');
                
                // We get the shortest amount of sections to compare
                var maxLength = version1.Length;
                // Only the parts both strings share are compared first. For example "1.10" vs
                // "1.9" compares 1 with 1, then 10 with 9, and returns 1.
                if (version2.Length < maxLength)
                    maxLength = version2.Length;

                // Split always returns at least one element, so this test always passes for
                // non-null input.
                if (maxLength > 0)
                {
                    for (int i = 0; i < maxLength; i++)
                    {
                        // We convert our strings  to ints to make sure they are treated as numbers and not strings
                        int v1 = Convert.ToInt32(version1[i]);
                        int v2 = Convert.ToInt32(version2[i]);

                        // Version one is newer than version two
                        if (v1 > v2)
                            return 1;

                        // Version one is older than version two
                        if (v1 < v2)
                            return -1;
                    }

                    // Trailing parts of the longer string count only if non-zero. "1.2.0" vs "1.2"
                    // returns 0, while "1.2.1" vs "1.2" returns 1.
                    if (version1.Length != version2.Length)
                    {
                        // If the lengths are different, check every remaining part of the longer array
                        if (version1.Length > version2.Length)
                        {
                            if (version1.Skip(maxLength).Any(remainingPart => Convert.ToInt32(remainingPart) > 0))
                                return 1;
                        }
                        else // version2 is longer
                        {
                            if (version2.Skip(maxLength).Any(remainingPart => Convert.ToInt32(remainingPart) > 0))
                                return -1;
                        }
                        // Only zero parts remain, so the versions are equal
                        return 0;
                    }
                    else
                    {
                        // They are equal in parts and lengths
                        return 0;
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.WriteErrorLog("Exception @ CompareversionStrings [" + Ex.ToString() +"]");
            }
            return result;
        }

        public int VersionCheck(string stWebVersion, string LocalVersion)
        {
            // System.Version needs two to four numeric parts, and malformed input throws out of
            // this method uncaught. An absent part compares lower than zero, so "1.2" vs "1.2.0"
            // gives a negative result, unlike CompareVersionStrings.
            Version Webversion = new Version(stWebVersion);
            Version parsedLocalVersion = new Version(LocalVersion);
            // The raw CompareTo result is returned; only its sign matters to callers. The console
            // lines are informational.
            var result = Webversion.CompareTo(parsedLocalVersion);
            if (result > 0)
                Console.WriteLine("Webversion is greater");
            else if (result < 0)
                Console.WriteLine("Localversion is greater");
            else
                Console.WriteLine("Both versions are equal");
            return result;
        }

        public string AssemblyVersion()
        {
            string ProductVersion = string.Empty;
            try
            {
                ProductVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            }
            catch (Exception e1)
            {
                Log.WriteErrorLog("Exception in - AssemblyVersion --- " + e1.ToString());
            }

            return ProductVersion;
        }

        public static string RandomString(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            // Each of the length characters is drawn independently from 36 letters and digits
            // using the class's random field. Length 4 gives 36^4 = 1,679,616 possible suffixes.
            return new string(Enumerable.Repeat(chars, length).Select(x => x[random.Next(chars.Length)]).ToArray());
        }

        private void DownloadPdfdll()
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                // CommonApplicationData is the machine-wide application data folder, shared by all
                // users.
                var sPath1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                string ApplicationFolderName = GetApplicationFolderName();

                try
                {
                    // Path to the application folder in "CommonAppData"
                    string commonAppDataPath = System.IO.Path.Combine(sPath1,ApplicationFolderName);

                    // Regular expression to match folder names with at least 1 character and all alphanumeric characters with at least 1 digit
                    Regex alphanumericDigitRegex = new Regex("^(?=.*\\d)[a-zA-Z0-9]+$");

                    // Get all folder names that match the alphanumeric pattern with at least 1 digit
                    string[] folderNames = Directory.GetDirectories(commonAppDataPath);

                    foreach (string folderPath in folderNames)
                    {
                        string folderName = System.IO.Path.GetFileName(folderPath);

                        if (alphanumericDigitRegex.IsMatch(folderName))
                        {
                            try
                            {
                                // Delete the folder
                                Directory.Delete(folderPath, true);
                                Log.WriteErrorLog($"Deleted folder: {folderName}");
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog($"Error deleting {folderName}: {ex.Message}");
                            }
                        }
                    }
                }
                catch(Exception e1)
                {
                    Log.WriteErrorLog("Deleted folder-Outer catch: " + e1.ToString());
                }

                // dllPath and dllDestPath are fields, so later download helpers use the same
                // source and destination paths.
                dllPath = System.IO.Path.Combine(sPath1, ApplicationFolderName, "Spire.Pdf.dll");
                dllDestPath = System.IO.Path.Combine(ProgramFilesx86(), ApplicationFolderName, "Spire.Pdf.dll");

                if (File.Exists(dllPath))
                {
                    try
                    {
                        long fileSize = new FileInfo(dllPath).Length;
                        Log.WriteErrorLog($"Dll File size [{fileSize}]");

                        // Only a file with exactly this byte count is reused: it overwrites the
                        // destination, and after 2 s the process exits. Any other size, or a
                        // failed copy, goes to DownloaddllinTempPath instead.
                        if (fileSize == 16252928)
                        {
                            Log.WriteErrorLog($"dll dest Path [{dllDestPath}]");
                            Log.WriteErrorLog($"dll source Path [{dllPath}]");
                            File.Copy(dllPath, dllDestPath, true);
                            Thread.Sleep(2000);
                            Environment.Exit(0);
                        }
                        else
                        {
                            DownloaddllinTempPath();
                        }
                    }
                    catch (Exception e1)
                    {
                        Log.WriteErrorLog($"E @ while copying dll [{e1}]");
                        DownloaddllinTempPath();
                    }
                }
                else
                {
                    // With no local copy in the application data folder, the dll is fetched
                    // through CallWebclientForDownloadPdfdll.
                    CallWebclientForDownloadPdfdll();
                }
            }
            catch (Exception E)
            {
                Log.WriteErrorLog($"DownloadPdfdll [{E}]");
            }
        }

        private static string GetApplicationFolderName()
        {
            string ApplicationFolderName = string.Empty;
            // Each known setup type maps to its own folder name from the product mapping; any
            // other value falls back to the FullSuite folder name.
            switch (ProductInfo.SetupType)
            {
                case SetupTypeEnum.Host:
                    ApplicationFolderName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host);
                    break;
                case SetupTypeEnum.FullSuite:
                    ApplicationFolderName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite);
                    break;
                case SetupTypeEnum.ViewerOnly:
                    ApplicationFolderName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly);
                    break;

                default:
                    ApplicationFolderName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite);
                    break;

            }
            return ApplicationFolderName;
        }
    }
}
