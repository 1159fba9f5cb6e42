/*
 * Downloads and installs two add-ons from the main window: a PDF library DLL, which is copied into
 * the product's Program Files (x86) folder, and the BriveDor360 setup, which is run silently and
 * then reported to a web API. The entry method for each sets process-wide TLS 1.2 and a
 * certificate callback, then starts an asynchronous WebClient download. Its progress handler
 * updates the Progress text and shows Cancel, and a completion handler continues the work. The DLL
 * flow ends by copying the file and exiting the process. The setup flow launches the installer
 * with retries, polls an INI file for login data, writes flag7 results to RPCSettings.ini and to
 * the server through UpdateFlag7, signals named events and exits. The dllPath, dllDestPath and
 * exeName fields and App.dataPath carry state: earlier steps set them and later handlers read
 * them.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Net;
using System.Net.Security;
using Microsoft.Win32;
using System.Text;
using System.Windows.Automation;
using System.Web;
using System.Linq;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.IO.Compression;


namespace RPCDownloader
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Picks the cached and installed DLL paths from ProductInfo.SetupType and then takes one
        /// of three routes. A cached DLL whose size matches exactly is copied. A size mismatch or a
        /// failed copy leads to a fresh download into a new subfolder. When no cache exists, the
        /// download goes straight to the cached path. A setup type other than the three listed
        /// leaves dllPath and dllDestPath at whatever values they held before.
        /// </summary>
        private void DownloadPdfdll_old()
        {
            try
            {
                // ServicePointManager settings are process-wide, so they also govern the WebClient
                // and HttpWebRequest calls made later in this class.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

                string sCommonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                IniFile myIni = new IniFile("RPCSettings.ini");
                string hostorstandalone = myIni.Read("RPCType", "General Settings");
                string userhostadmin = myIni.Read("HostUser", "General Settings");
                // Host, FullSuite and ViewerOnly each map to their own folder name through
                // SetupProductTypeMapping. The cached copy lives under the common application data
                // folder and the target under ProgramFilesx86(), and both paths end in
                // Spire.Pdf.dll.
                if (SetupTypeEnum.Host == ProductInfo.SetupType)
                {
                    string hostprodFileName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host);
                    this.dllPath = sCommonAppDataPath + "\\" + hostprodFileName + "\\Spire.Pdf.dll";
                    this.dllDestPath = ProgramFilesx86() + "\\" + hostprodFileName + "\\Spire.Pdf.dll";
                }
                else if (SetupTypeEnum.FullSuite == ProductInfo.SetupType)
                {
                    string fullsuiteFileName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite);
                    this.dllPath = sCommonAppDataPath + "\\" + fullsuiteFileName + "\\Spire.Pdf.dll";
                    this.dllDestPath = ProgramFilesx86() + "\\" + fullsuiteFileName + "\\Spire.Pdf.dll";
                }
                else if (SetupTypeEnum.ViewerOnly == ProductInfo.SetupType)
                {
                    string viewersuiteFileName = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly);
                    this.dllPath = sCommonAppDataPath + "\\" + viewersuiteFileName + "\\Spire.Pdf.dll";
                    this.dllDestPath = ProgramFilesx86() + "\\" + viewersuiteFileName + "\\Spire.Pdf.dll";
                }


                if (File.Exists(dllPath))
                {
                    try
                    {
                        FileInfo myFile = new FileInfo(dllPath);
                        long dllFilesize = myFile.Length;
                        Log.WriteErrorLog("Dll File size [" + dllFilesize + "]");
                        // Only a file of exactly this byte count is treated as complete. Any other
                        // size, including a partial earlier download, goes to a fresh download
                        // instead of being copied.
                        if (dllFilesize == 16252928)
                        {
                            Log.WriteErrorLog("dll dest Path [" + dllDestPath + "]");
                            Log.WriteErrorLog("dll source Path [" + dllPath + "]");
                            // Overwrites any DLL already in the install folder. After a short
                            // pause the whole process exits with code 0, so nothing after this
                            // runs on success.
                            File.Copy(dllPath, dllDestPath, true);
                            Thread.Sleep(2000);

                            Environment.Exit(0);
                        }
                        else
                        {
                            Log.WriteErrorLog("Before calling DownloaddllinTempPath");
                            DownloaddllinTempPath();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed size read or copy also falls back to downloading a fresh copy
                        // into a new subfolder.
                        Log.WriteErrorLog("E @ while coping dll [" + ex.ToString() + "]");
                        DownloaddllinTempPath();
                    }
                }
                else
                {
                    // With no cached file, the download writes directly to the cached path chosen
                    // above, and Dll_DownloadFileCompleted copies it from there.
                    CallWebclientForDownloadPdfdll();
                }




            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("DownloadPdfdll [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Downloads into a new subfolder named by RandomString(5) under the product's common
        /// application data folder, so the new file does not land on the cached DLL that failed the
        /// size check. The default case uses the FullSuite folder. The method repoints dllPath at
        /// the new location, and CopyDllToAppPath later reads it as its source.
        /// </summary>
        private void DownloaddllinTempPath()
        {
            string sCommonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string guid = RandomString(5);
            string tempportableDir = string.Empty;
            switch (ProductInfo.SetupType)
            {
                case SetupTypeEnum.Host:
                    tempportableDir = sCommonAppDataPath + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host) + "\\" + guid + "\\";
                    break;
                case SetupTypeEnum.FullSuite:
                    tempportableDir = sCommonAppDataPath + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + "\\" + guid + "\\";
                    break;
                case SetupTypeEnum.ViewerOnly:
                    tempportableDir = sCommonAppDataPath + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly) + "\\" + guid + "\\";
                    break;
                default:
                    tempportableDir = sCommonAppDataPath + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + "\\" + guid + "\\";
                    break;
            }
            Log.WriteErrorLog("TempDllpath [" + tempportableDir + "]");
            if (!System.IO.Directory.Exists(tempportableDir))
            {
                System.IO.Directory.CreateDirectory(tempportableDir);
            }
            else
            {
                // If that subfolder already exists, a leftover DLL in it is deleted first. A
                // failed delete is only logged, and the download still targets the same file.
                Log.WriteErrorLog("TempDllpath directory existed [" + tempportableDir + "]");
                try
                {
                    if (File.Exists(tempportableDir + "Spire.Pdf.dll"))
                    {
                        File.Delete(tempportableDir + "Spire.Pdf.dll");
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("E @  [" + ex.ToString() + "]");
                }
            }
            // dllPath is shared with the completion handler, so it has to be set before the
            // download starts.
            dllPath = tempportableDir + "\\Spire.Pdf.dll";
            CallWebclientForDownloadPdfdll();
        }

        /// <summary>
        /// Starts a non-blocking download of the URL that SetupProductTypeMapping returns for
        /// WebUrlEnum.SpirePdf, saving it to dllPath. WebClient raises its progress and completion
        /// events through the synchronization context captured at start, so when this runs on the
        /// UI thread the handlers can set WPF controls directly.
        /// </summary>
        private void CallWebclientForDownloadPdfdll()
        {
            WebClient wc = new WebClient();
            Uri dllfile = new Uri(SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.SpirePdf));
            wc.DownloadProgressChanged += WebClientdllDownloadProgressChanged;
            wc.DownloadFileCompleted += Dll_DownloadFileCompleted;
            wc.DownloadFileAsync(dllfile, dllPath);
        }

        /// <summary>
        /// Shows the percentage after the localized downloading text and makes Cancel visible on
        /// every progress event. Only the 100 percent event is written to the log.
        /// </summary>
        private void WebClientdllDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Progress.Text = RPCDownloader.Properties.strings.String_Downloading + e.ProgressPercentage.ToString() + "%";
                Cancel.Visibility = System.Windows.Visibility.Visible;
                if (e.ProgressPercentage == 100)
                {
                    Log.WriteErrorLog("Dll Download Progress [" + Progress.Text + "]");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Dll Download Progress [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// On error, the application is shut down through the dispatcher and the DLL is not copied.
        /// On success, both handlers are detached from the sending WebClient before the copy
        /// starts.
        /// </summary>
        private void Dll_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Dll Download Error " + e.Error.ToString());
                    // Application.Current or its Dispatcher can be null while the application is
                    // closing; in that case the null-conditional call skips the shutdown entirely.
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {
                        Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                else
                {
                    if (sender is WebClient)
                    {
                        (sender as WebClient).DownloadProgressChanged -= new DownloadProgressChangedEventHandler(WebClientdllDownloadProgressChanged);
                        (sender as WebClient).DownloadFileCompleted -= new AsyncCompletedEventHandler(Dll_DownloadFileCompleted);
                    }
                    CopyDllToAppPath();
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ Dll_DownloadFileCompleted [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Builds the target path with Path.Combine from the same setup-type mapping as the
        /// download, using FullSuite as the default. It copies dllPath over any existing file and
        /// then exits the process. If the copy throws, the error is logged and the process keeps
        /// running with the window open.
        /// </summary>
        private void CopyDllToAppPath()
        {
            try
            {
                var programFilesx86 = ProgramFilesx86();
                string destinationPath = null;
                switch (ProductInfo.SetupType)
                {
                    case SetupTypeEnum.Host:
                        destinationPath = Path.Combine(programFilesx86, SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host), "Spire.Pdf.dll");
                        break;
                    case SetupTypeEnum.FullSuite:
                        destinationPath = Path.Combine(programFilesx86, SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite), "Spire.Pdf.dll");
                        break;
                    case SetupTypeEnum.ViewerOnly:
                        destinationPath = Path.Combine(programFilesx86, SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly), "Spire.Pdf.dll");
                        break;
                    default:
                        destinationPath = Path.Combine(programFilesx86, SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite), "Spire.Pdf.dll");
                        break;
                }
                Log.WriteErrorLog("Copying DLL from [" + this.dllPath + "] to [" + destinationPath + "]");
                File.Copy(this.dllPath, destinationPath, true);
                Thread.Sleep(2000);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(string.Format("E @ CopyDllToAppPath [{0}]", ex));
            }
        }

        /// <summary>
        /// Uses the same display logic as the DLL progress handler, with its own log text.
        /// </summary>
        private void WebClientCodecViewerDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Progress.Text = RPCDownloader.Properties.strings.String_Downloading + e.ProgressPercentage.ToString() + "%";
                Cancel.Visibility = System.Windows.Visibility.Visible;
                if (e.ProgressPercentage == 100)
                {
                    Log.WriteErrorLog("CocdeViewer Download Progress [" + Progress.Text + "]");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @  WebClientCodecViewerDownloadProgressChanged[" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Reads the data folder from the Path section of Path.INI into App.dataPath, prepares a
        /// BriveDor360 subfolder there and starts an asynchronous download of the setup executable
        /// into it. Completion continues in BriveDor360_DownloadFileCompleted.
        /// </summary>
        private void Download360()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

            IniFile operation = new IniFile("Path.INI");
            App.dataPath = operation.Read("path", "Path");
            // When the data folder exists, an old setup file is removed so the download starts
            // clean, or the subfolder is created. File.Delete does not throw when the file is
            // simply absent, so the catch only sees errors such as a locked file.
            if (System.IO.Directory.Exists(App.dataPath))
            {
                if (Directory.Exists(App.dataPath + "\\BriveDor360"))
                {
                    try
                    {
                        File.Delete(App.dataPath + "\\BriveDor360\\BriveDor360.exe");

                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog(" Exception While Deleteing existing setup file [" + ex.ToString() + "]");
                    }


                }
                else
                {
                    System.IO.Directory.CreateDirectory(App.dataPath + "\\BriveDor360");
                }
            }

            // exeName is kept in a field because InstallBriveDor360 builds its launch path from it
            // later.
            this.exeName = "BriveDor360.exe";
            try
            {
                WebClient wc = new WebClient();
                Uri file = new Uri(SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.BriveDor360));
                wc.DownloadProgressChanged += WebClient360DownloadProgressChanged;
                wc.DownloadFileCompleted += BriveDor360_DownloadFileCompleted;
                wc.DownloadFileAsync(file, App.dataPath + "\\BriveDor360\\" + exeName);
            }
            catch (Exception ex)
            {
                // If the download cannot start, for example because the URL cannot be parsed, the
                // exception is only logged and no completion handler runs.
                Log.WriteErrorLog("Exception @ downalodfileasync: " + ex.ToString());
            }
        }

        private void WebClient360DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Progress.Text = RPCDownloader.Properties.strings.String_Downloading + e.ProgressPercentage.ToString() + "%";
                Cancel.Visibility = System.Windows.Visibility.Visible;
                if (e.ProgressPercentage == 100)
                {
                    Log.WriteErrorLog("[360]" + Progress.Text);
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ WebClient360DownloadProgressChanged [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// On a download error, flag7 is set to 2 both in RPCSettings.ini and on the server, the
        /// named event is signalled and the application shuts down. On success the handlers are
        /// detached and InstallBriveDor360 runs. That method exits the process itself, and any
        /// exception it throws is only logged here.
        /// </summary>
        private void BriveDor360_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.WriteErrorLog("Download Error " + e.Error.ToString());
                IniFile myIni = new IniFile("RPCSettings.ini");
                string hostorstandalone = myIni.Read("RPCType", "General Settings");
                string userhostadmin = myIni.Read("HostUser", "General Settings");
                string username = string.Empty;
                // Each method in this file that needs a user section resolves it the same way. A
                // host install uses the Username in RegSettings. If that is empty, it reads the
                // RPCEnterprise section when HostUser is "0" or empty, and DesktopIconClick
                // otherwise. Any other RPCType reads DesktopIconClick directly.
                if (hostorstandalone == "host")
                {
                    username = myIni.Read("Username", "RegSettings");
                    if (string.IsNullOrEmpty(username))
                    {
                        if (userhostadmin == "0" || string.IsNullOrEmpty(userhostadmin))
                        {
                            username = myIni.Read("Username", "RPCEnterprise");
                        }
                        else
                        {
                            username = myIni.Read("Username", "DesktopIconClick");
                        }
                    }
                }
                else
                {
                    username = myIni.Read("Username", "DesktopIconClick");
                }
                Log.WriteErrorLog("BriveDor360 configuration failed due to Download File Error");
                myIni.Write("flag7", "2", username);
                this.UpdateFlag7("2");
                // A manual-reset named event stays signalled until it is reset, for as long as any
                // handle to it is open. The sleep keeps this process, and its handle, alive for
                // two more seconds before shutdown.
                EventWaitHandle evtAutoActive = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                evtAutoActive.Set();
                Thread.Sleep(2000);
                System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                {
                    Application.Current.Shutdown();
                    this.Close();
                });
                return;
            }
            else
            {
                if (sender is WebClient)
                {
                    (sender as WebClient).DownloadProgressChanged -= new DownloadProgressChangedEventHandler(WebClient360DownloadProgressChanged);
                    (sender as WebClient).DownloadFileCompleted -= new AsyncCompletedEventHandler(BriveDor360_DownloadFileCompleted);
                }
                try
                {
                    InstallBriveDor360();
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Install [" + ex.ToString() + "]");
                }
            }
        }

        /// <summary>
        /// Removes every double quote and any trailing backslashes, so the value cannot close or
        /// escape the quotes it is wrapped in on the installer command line. For example, a"b\
        /// becomes ab. A null input returns null, which string concatenation then treats as empty.
        /// </summary>
        private static string ToArgumentValue(string value)
        {
            return value == null ? null : value.Replace("\"", string.Empty).TrimEnd('\\');
        }

        /// <summary>
        /// Resolves the user, reads that user's cloud_backup JSON and runs the downloaded setup
        /// hidden, passing a config token and an optional group name. It then waits for the setup
        /// to write Loggedin and UID. Up to four launches are made, and the installer's process id
        /// goes to KillProcessAndChildren after each failed one. Success, exhausted retries and a
        /// missing setup file all end with the window closed and the process exited.
        /// </summary>
        private void InstallBriveDor360()
        {
            int installRetry = 0;

            IniFile operation = new IniFile("Path.INI");
            App.dataPath = operation.Read("path", "Path");

            IniFile myIni = new IniFile("RPCSettings.ini");
            string hostorstandalone = myIni.Read("RPCType", "General Settings");
            string userhostadmin = myIni.Read("HostUser", "General Settings");
            string username = string.Empty;
            if (hostorstandalone == "host")
            {
                username = myIni.Read("Username", "RegSettings");
                if (string.IsNullOrEmpty(username))
                {
                    if (userhostadmin == "0" || string.IsNullOrEmpty(userhostadmin))
                    {
                        username = myIni.Read("Username", "RPCEnterprise");
                    }
                    else
                    {
                        username = myIni.Read("Username", "DesktopIconClick");
                    }
                }
            }
            else
            {
                username = myIni.Read("Username", "DesktopIconClick");
            }
            // cloud_backup is read from the resolved user's section. Its deployment_token and
            // group_name fields feed the installer arguments.
            string cloudbackup = myIni.Read("cloud_backup", username);

            // MaxJsonLength is raised to Int32.MaxValue so a long stored value is not rejected by
            // the serializer's default limit.
            JavaScriptSerializer jss = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue };
            Cloudbackup customer = jss.Deserialize<Cloudbackup>(cloudbackup);
            // If this setup file is not found, the else branch records flag7 as 0 and nothing is
            // launched.
            if (File.Exists(App.dataPath + "BriveDor360\\" + exeName))
            {
                ProcessStartInfo proc = new ProcessStartInfo();
                while (true)
                {
                    try
                    {
                        string strCmdOption = App.dataPath + "BriveDor360\\" + exeName;
                        proc.FileName = strCmdOption;
                        proc.WindowStyle = ProcessWindowStyle.Hidden;
                        // A non-empty group_name adds /GROUP_NAME. Both forms pass the deployment
                        // token as /CONFIG_ID, along with the same silent, logging and
                        // no-desktop-icon switches.
                        if (!string.IsNullOrEmpty(customer.group_name))
                        {
                            proc.Arguments = "/CONFIG_ID=\"" + ToArgumentValue(customer.deployment_token) + "\" /GROUP_NAME=\"" + ToArgumentValue(customer.group_name) + "\" /remote /verysilent /silent /LOG /nodesktopicon";


                        }
                        else
                        {
                            proc.Arguments = "/CONFIG_ID=\"" + ToArgumentValue(customer.deployment_token) + "\" /remote /silent /verysilent /LOG /nodesktopicon";

                        }

                    }
                    catch (Exception ex)
                    {
                        // Reached when building the arguments throws, such as when customer is
                        // null. The fallback drops the group name, and customer?. turns a null
                        // customer into an empty CONFIG_ID value.
                        Log.WriteErrorLog("Exception @ Arguments [" + ex.ToString() + "]");

                        proc.FileName = App.dataPath + "BriveDor360\\" + exeName;
                        proc.Arguments = "/CONFIG_ID=\"" + ToArgumentValue(customer?.deployment_token) + "\" /remote /silent /verysilent /LOG /nodesktopicon";

                    }

                    try
                    {

                        string oldInstallpath = string.Empty;
                        string existregkey = string.Empty;
                        // On 64-bit Windows, the keys of a 32-bit program sit under WOW6432Node,
                        // so Is64BitOperatingSystem picks the key path. A missing key or value
                        // leaves oldInstallpath empty, and OpenSubKey returns null rather than
                        // throwing for a missing key.
                        if (System.Environment.Is64BitOperatingSystem)
                        {
                            existregkey = "SOFTWARE\\WOW6432Node\\IDRIVEW\\";
                        }
                        else
                        {
                            existregkey = "SOFTWARE\\IDRIVEW\\";
                        }
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(existregkey))
                        {
                            if (key != null)
                            {
                                var tempexistpath = key.GetValue("UninstallString");
                                if (tempexistpath != null)
                                {
                                    oldInstallpath = tempexistpath.ToString();
                                }
                            }
                        }
                        // When an uninstall path is recorded, the code looks for a running process
                        // named after that file without its extension, whose main module path
                        // equals the uninstall path after trimming. Each such match costs a
                        // 15-second sleep: the first triggers one rescan and the second ends the
                        // wait. So at most two sleeps happen, and the installer starts afterwards
                        // whether or not that process is still running.
                        if (!string.IsNullOrEmpty(oldInstallpath))
                        {
                            var processName = System.IO.Path.GetFileNameWithoutExtension(oldInstallpath);
                            bool processrunning = false;
                            int retry = 0;
                            string existingprocesspath = string.Empty;
                            while (true)
                            {
                                bool scanAgain = false;
                                if (!string.IsNullOrEmpty(processName))
                                {
                                    foreach (Process clsProcess in Process.GetProcesses())
                                    {
                                        try
                                        {
                                            // Reading MainModule can throw for processes this one
                                            // cannot inspect. The catch skips just that process,
                                            // and the scan goes on.
                                            if (clsProcess.ProcessName.Equals(processName, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // processrunning is set on a name match alone, even
                                                // when the path differs. The not-running log below
                                                // therefore appears only when no process has that
                                                // name.
                                                processrunning = true;
                                                existingprocesspath = clsProcess.MainModule.FileName;
                                                Log.WriteErrorLog("Existing Process [" + processName + "] is running.");
                                                Log.WriteErrorLog("Existing Path: [" + existingprocesspath + "]");
                                                if (oldInstallpath.Trim() == existingprocesspath.Trim())
                                                {
                                                    retry++;
                                                    System.Threading.Thread.Sleep(1000 * 15);
                                                    if (retry < 2)
                                                        scanAgain = true;
                                                    break;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.WriteErrorLog("Exception @ ID360 [" + ex.ToString() + "]");
                                        }

                                    }
                                }
                                if (scanAgain)
                                    continue;
                                break;
                            }
                            if (!processrunning)
                            {
                                Log.WriteErrorLog("Process [" + processName + "] and Path: [" + existingprocesspath + "] is not running.");
                            }

                        }
                        else
                        {
                            Log.WriteErrorLog("");
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog("Exception @ reading 360uninstall path from registry [" + ex.ToString() + "]");
                    }

                    Log.WriteErrorLog("Cammandline Arguments prepared for [" + proc.FileName + "]");
                    // WaitForExit with a timeout returns after at most 60 seconds whether or not
                    // the installer has finished; the polling below decides success.
                    Process process = Process.Start(proc);
                    process.WaitForExit(1000 * 60);//1min

                    // Polls Loggedin and UID in the BriveDor360 section of the IniFile created
                    // with no file name. It makes up to 21 reads with 10 seconds between them,
                    // about 200 seconds in total after the one-minute wait. Both values must be
                    // non-empty to count as success.
                    IniFile myIni360 = new IniFile();
                    int checkRetry = 0;
                    while (true)
                    {
                        var login = myIni360.Read("Loggedin", "BriveDor360");
                        var uid = myIni360.Read("UID", "BriveDor360");
                        Log.WriteErrorLog("strLoggedin [" + login + "] strUID [" + uid + "]");
                        if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(uid))
                        {

                            try
                            {
                                // BeginInvoke queues the label update on the window's dispatcher
                                // without waiting for it, so the INI writes and signals below go
                                // ahead at once.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                            new Action(delegate()
                                            {
                                                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
                                                // For en-US, the full message wraps inside a fixed
                                                // 220 by 59 box. Other cultures keep one line: a
                                                // message longer than 22 characters shows its first
                                                // 20 plus an ellipsis, with the full text as a
                                                // tooltip. A 30-character message, for example,
                                                // displays 23 characters.
                                                if (System.Globalization.CultureInfo.CurrentCulture.Name == "en-US")
                                                {
                                                    Information.Text = RPCDownloader.Properties.strings.string_4;
                                                    Information.Width = 220;
                                                    Information.Height = 59;
                                                    Information.TextWrapping = TextWrapping.Wrap;
                                                    Information.Margin = new Thickness(60, 5, 0, 0);
                                                }
                                                else
                                                {
                                                    if (RPCDownloader.Properties.strings.string_4.Length > 22)
                                                    {
                                                        Information.Text = RPCDownloader.Properties.strings.string_4.Substring(0, 20) + "...";
                                                        Information.ToolTip = RPCDownloader.Properties.strings.string_4;
                                                    }
                                                    else
                                                    {
                                                        Information.Text = RPCDownloader.Properties.strings.string_4;
                                                    }
                                                    Information.Margin = new Thickness(60, 23, 0, 0);
                                                    Refresh(Information);
                                                }
                                            }));
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("E @ DP [" + ex.ToString() + "]");
                            }

                            // Success records the UID as cloud_backup_id and flag7 as 1 in the
                            // user's section, and copies the user's AT value into
                            // BriveDor360Installed. It then reports flag7 1 to the server, sending
                            // the UID as flag6.
                            myIni.Write("cloud_backup_id", uid, username);
                            myIni.Write("flag7", "1", username);
                            string iduid = myIni.Read(username, "AT");
                            myIni.Write("BriveDor360Installed", iduid, "General Settings");
                            Log.WriteErrorLog(" strLoggedin [" + login + "] strUID[" + uid + "]");
                            this.UpdateFlag7("1", uid);
                            // The service event is signalled first. After three seconds the tray
                            // event follows, and CallBriveDor360Rename runs with the UID ten
                            // seconds after that.
                            EventWaitHandle evtServiceActive = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                            evtServiceActive.Set();
                            Thread.Sleep(3000);
                            EventWaitHandle evtAuto = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360TRAY_TO_SERVICE);
                            evtAuto.Set();
                            Log.WriteErrorLog("Before calling CallBriveDor360Rename ");
                            Thread.Sleep(10000);
                            CallBriveDor360Rename(uid);
                            Log.WriteErrorLog("After calling CallBriveDor360Rename ");
                            Log.WriteErrorLog(" BriveDor360 setup installed successfully ");
                            // The downloaded setup is deleted only after success has been
                            // recorded. Any failure here is swallowed, so the close and exit still
                            // happen.
                            try
                            {
                                IniFile operation1 = new IniFile("Path.INI");
                                App.dataPath = operation1.Read("path", "Path");

                                if (System.IO.Directory.Exists(App.dataPath))

                                    if (Directory.Exists(App.dataPath + "\\BriveDor360"))
                                    {
                                        try
                                        {
                                            File.Delete(App.dataPath + "\\BriveDor360\\BriveDor360.exe");
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.WriteErrorLog(" Exception While Deleteing existing setup file - 1 [" + ex.ToString() + "]");
                                        }
                                    }
                            }
                            catch (Exception ex)
                            {

                            }
                            // Environment.Exit ends the process here, so the return is not reached
                            // and the retry loop does not resume.
                            Close();
                            Environment.Exit(0);
                            return;
                        }
                        // checkRetry reaches 20 only after 20 ten-second sleeps; until then the
                        // loop keeps polling.
                        if (checkRetry >= 20)
                        {
                            break;
                        }
                        Thread.Sleep(1000 * 10);
                        checkRetry++;
                    }
                    Log.WriteErrorLog(" BriveDor360 configuration failed ");
                    // The process id of this attempt's installer is handed to
                    // KillProcessAndChildren before the retry check, so the last failed attempt is
                    // passed to it too.
                    KillProcessAndChildren(process.Id);
                    // installRetry is compared before it is incremented. Failures at values 0, 1
                    // and 2 relaunch, and the fourth failure, at 3, leaves the loop.
                    if (installRetry >= 3)
                    {
                        break;
                    }
                    Log.WriteErrorLog(" BriveDor360 configuration failed, again retring [" + installRetry.ToString() + "]");
                    installRetry++;
                    continue;
                }
                // After every launch has failed, flag7 2 is stored and reported and the service
                // event is signalled. The method then falls through to the shared close and exit.
                Log.WriteErrorLog(" BriveDor360 configuration failed even after 3 retries");
                myIni.Write("flag7", "2", username);
                Log.WriteErrorLog("BriveDor360 Setup installation not succeded");
                this.UpdateFlag7("2");
                EventWaitHandle evtAutoActive = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                evtAutoActive.Set();
                Thread.Sleep(2000);
            }
            else
            {
                // A missing setup file is recorded as flag7 0, distinct from the 2 used for failed
                // installs.
                Log.WriteErrorLog(" BriveDor360 setup not available, not able to install ");
                myIni.Write("flag7", "0", username);
                this.UpdateFlag7("0");
                EventWaitHandle evtAutoActive = new EventWaitHandle(false, EventResetMode.ManualReset, PredefinedGlobalEvents.GetInstance.EVENT_BRIVEDOR360_TO_SERVICE);
                evtAutoActive.Set();
                Thread.Sleep(2000);

            }
            Close();
            Environment.Exit(0);
        }

        /// <summary>
        /// Posts flag7 and the optional flag6 for the current machine and user as a URL-encoded
        /// form. It returns true only when the HTTP status is 200 and the JSON body's code is 200.
        /// The host token, proxy topic and machine id come from RPCSettings.ini. If any of them or
        /// flag7 is empty, the INI is reread once after a one-second wait, two checks in all,
        /// before giving up. Web and other exceptions are logged and end the loop with false, with
        /// no further retry.
        /// </summary>
        public bool UpdateFlag7(string flag7, string flag6 = "")
        {
            bool bIsupdated = false;
            int count = 0;
            while (true)
            {
                string ret = string.Empty;
                try
                {
                    Log.WriteErrorLog(" start UpdateFlag7");
                    string para = string.Empty;
                    IniFile myIni = new IniFile("RPCSettings.ini");
                    string hostorstandalone = myIni.Read("RPCType", "General Settings");
                    string userhostadmin = myIni.Read("HostUser", "General Settings");
                    string username = string.Empty;
                    if (hostorstandalone == "host")
                    {
                        username = myIni.Read("Username", "RegSettings");
                        if (string.IsNullOrEmpty(username))
                        {
                            if (userhostadmin == "0" || string.IsNullOrEmpty(userhostadmin))
                            {
                                username = myIni.Read("Username", "RPCEnterprise");
                            }
                            else
                            {
                                username = myIni.Read("Username", "DesktopIconClick");
                            }
                        }
                    }
                    else
                    {
                        username = myIni.Read("Username", "DesktopIconClick");
                    }
                    Log.WriteErrorLog(" Username [" + username + "]");
                    // The proxy topic is the value keyed by the username in the AT section, while
                    // the host token is HostAT inside the user's own section.
                    string proxytoken = myIni.Read(username, "AT");
                    string machineid = myIni.Read("ID", "General Settings");
                    string hosttoken = myIni.Read("HostAT", username);
                    if (!string.IsNullOrEmpty(hosttoken) && !string.IsNullOrEmpty(proxytoken) && !string.IsNullOrEmpty(machineid) && !string.IsNullOrEmpty(flag7))
                    {
                        para = HttpUtility.UrlEncode("token") + "=" + HttpUtility.UrlEncode(hosttoken) + "&" + HttpUtility.UrlEncode("proxy_topic") + "=" + HttpUtility.UrlEncode(proxytoken) + "&" + HttpUtility.UrlEncode("machine_id") + "=" + HttpUtility.UrlEncode(machineid) + "&" + HttpUtility.UrlEncode("flag7") + "=" + HttpUtility.UrlEncode(flag7) + "&" + HttpUtility.UrlEncode("flag6") + "=" + HttpUtility.UrlEncode(flag6);
                        string url = "https://web1.hostinfo.example/rpcnew/api/v2/update_host_info";
                        Log.WriteErrorLog("CGI @ UHS: flag7 [" + flag7 + "] flag6 [" + flag6 + "] url [" + url + "]");
                        string proxyusername = string.Empty;
                        string proxypassword = string.Empty;
                        // Credentials from Proxy Settings are applied to the request's default
                        // proxy. A configured local proxy below replaces that proxy and uses its
                        // own credentials instead.
                        GetProxyCredentials(ref proxyusername, ref proxypassword);
                        System.Net.HttpWebRequest webR = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                        webR.Timeout = HTTPTIMEOUT;
                        webR.Method = "POST";
                        System.Net.IWebProxy webp = webR.Proxy;
                        webR.Proxy = webp;
                        webp.Credentials = new System.Net.NetworkCredential(proxyusername, proxypassword);

                        //Check if there is local proxy
                        string proxyName = "";
                        int proxyPort = 0;
                        string proxyUsername = "";
                        string proxyPasswd = "";
                        if (CheckIfThereIsLocalProxy(ref proxyName, ref proxyPort, ref proxyUsername, ref proxyPasswd))
                        {
                            webR.Proxy = new WebProxy(proxyName, proxyPort);
                            if (!string.IsNullOrEmpty(proxyUsername))
                            {
                                webR.Proxy.Credentials = new System.Net.NetworkCredential(proxyUsername, proxyPasswd);
                            }
                        }
                        // ContentLength must equal the encoded byte count before the request
                        // stream is opened. URL encoding leaves only ASCII characters, so ASCII
                        // encoding keeps every byte.
                        byte[] byteArray = Encoding.ASCII.GetBytes(para);
                        webR.ContentType = "application/x-www-form-urlencoded";
                        webR.ContentLength = byteArray.Length;
                        // The user agent is the AGENT constant followed by the ProductVersion
                        // value from General Settings.
                        webR.UserAgent = AGENT + myIni.Read("ProductVersion", "General Settings");
                        using (System.IO.Stream stream = webR.GetRequestStream())
                        {
                            stream.Write(byteArray, 0, byteArray.Length);
                        }
                        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)webR.GetResponse())
                        {
                            // A status other than 200 that does not throw leaves the result false.
                            // Error statuses such as 4xx and 5xx make GetResponse raise a
                            // WebException, which is handled below.
                            if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                System.IO.StreamReader data = new System.IO.StreamReader(response.GetResponseStream());
                                ret = data.ReadToEnd();
                                response.Close();
                                data.Close();
                                Log.WriteErrorLog("Flag 7 update result [" + ret + "]");
                                // Json.NET parses the body into Flag7Result. Only a code of 200
                                // counts as success, and in that case the nested message is
                                // logged.
                                Flag7Result result = JsonConvert.DeserializeObject<Flag7Result>(ret);
                                if (result.code == 200)
                                {
                                    Log.WriteErrorLog("Flag7 Update result [" + result.message.message + "]");
                                    bIsupdated = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(1000);
                        Log.WriteErrorLog("params are null, so retrying");
                        count++;
                        if (count < 2)
                        {
                            continue;
                        }
                        Log.WriteErrorLog("Flag7 Update " + flag7 + " not succeded since one of the params null");
                    }
                }
                catch (WebException we)
                {
                    // HandleWebException only extracts a message for the log; its result does not
                    // change the return value.
                    Tuple<bool, int, string> rs = HandleWebException(we);
                    Log.WriteErrorLog("WE @ UFlag7 [" + rs.Item3 + "]");
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("WE @ UFlag7 [" + ex.ToString() + "]");
                }
                break;
            }
            return bIsupdated;

        }

        /// <summary>
        /// Reads the error response body, parses it as an ErrorResponse, and returns false with the
        /// server's code and a message. For 400 the message is the first error's description, or
        /// empty when there are no errors. For 401 it returns that description only when errors
        /// exist and otherwise falls through. 500 and other codes return an empty message. A
        /// missing response, an unreadable body, a null parse and a 401 without errors all end in
        /// false, 500 and a generic retry text.
        /// </summary>
        private Tuple<bool, int, string> HandleWebException(WebException webException)
        {
            try
            {
                String message = String.Empty;
                // With no response object, the null stream makes the StreamReader constructor
                // throw. The outer catch logs that and returns the generic result.
                using (Stream responseStream = webException.Response?.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        string content = reader.ReadToEnd();
                        Log.WriteErrorLog("Error info DnD ,Error response " + content);
                        ErrorResponse errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(content);
                        if (errorResponse != null)
                        {
                            switch (errorResponse.code)
                            {
                                case 400:

                                    if (errorResponse.errors.Any())
                                    {
                                        errorResponse.errors.FirstOrDefault().TryGetValue("description", out message);
                                    }

                                    return new Tuple<bool, int, string>(false, errorResponse.code, message);

                                case 401:

                                    if (errorResponse.errors.Any())
                                    {
                                        errorResponse.errors.FirstOrDefault().TryGetValue("description", out message);
                                        return new Tuple<bool, int, string>(false, errorResponse.code, message);
                                    }
                                    break;

                                case 500:
                                    return new Tuple<bool, int, string>(false, errorResponse.code, "");

                                default:
                                    return new Tuple<bool, int, string>(false, errorResponse.code, "");

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Error in HandleWeb Exception [" + ex.ToString() + "]");
            }
            return new Tuple<bool, int, string>(false, 500, "Please try again later.");
        }

        /// <summary>
        /// Fills the proxy user name and password from Proxy Settings only when proxytype is 1 or
        /// 2. Any other value leaves the caller's strings unchanged, and UpdateFlag7 passes them in
        /// empty.
        /// </summary>
        private void GetProxyCredentials(ref string Proxy_Uname, ref string Proxy_password)
        {
            IniFile myIni = new IniFile("RPCSettings.ini");
            string proxytype = myIni.Read("proxytype", "Proxy Settings");
            {
                if (proxytype == "1" || proxytype == "2")
                {
                    Proxy_Uname = myIni.Read("username", "Proxy Settings");
                    Proxy_password = myIni.Read("password", "Proxy Settings");
                }
            }

        }

        /// <summary>
        /// Returns true and fills the address and port when enableProxy in LocalProxy is 1, and
        /// also fills the credentials when Authentication is 1. int.Parse throws on an empty or
        /// non-numeric port. UpdateFlag7's general catch then logs it, and no request is sent.
        /// </summary>
        private bool CheckIfThereIsLocalProxy(ref string proxyName, ref int proxyPort, ref string proxyUsername, ref string proxyPwd)
        {
            bool ret = false;
            IniFile myIni = new IniFile("RPCSettings.ini");
            if (myIni != null)
            {
                if (myIni.Read("enableProxy", "LocalProxy").Equals("1"))
                {
                    proxyName = myIni.Read("IPAddress", "LocalProxy");
                    var proxyPortTemp = myIni.Read("ProxyPort", "LocalProxy");
                    proxyPort = int.Parse(proxyPortTemp);
                    if (myIni.Read("Authentication", "LocalProxy").Equals("1"))
                    {
                        proxyUsername = myIni.Read("ProxyUsername", "LocalProxy");
                        proxyPwd = myIni.Read("ProxyPassword", "LocalProxy");
                    }
                    ret = true;

                }
                else
                {
                    ret = false;
                }
            }
            return ret;

        }
    }
}
