/*
 * Runs the installer's network and file chores for the main window: a form-encoded POST that
 * renames a device on a remote API, and a group of WebClient downloads for Visual C++
 * redistributables, a performance viewer zip, a viewer zip and an ffmpeg executable. Each download
 * method sets process-wide TLS and certificate-callback settings, starts DownloadFileAsync and
 * returns at once, and a DownloadFileCompleted handler carries out the next step. Paths come from
 * Path.INI into the shared App.dataPath, and the shared exeName field carries the chosen installer
 * file name from a download method to the code that runs after it. Outcomes go to the log and to
 * flags in RPCSettings.ini. Most paths end by closing the window, shutting the application down or
 * calling Environment.Exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RPCDownloader
{
    public partial class MainWindow : System.Windows.Window
    {
        #region Renaming the device in 360 RPC
        /// <summary>
        /// Builds the rename request from saved settings and sends it. strBackupAgent becomes the
        /// identifier field and the saved host description becomes the new device name. Nothing is
        /// returned, so the outcome only shows in the log.
        /// </summary>
        private void CallBriveDor360Rename(string strBackupAgent)
        {
            string SERVER_BASE_URL_RPC = "https://web1.devices-api.example/rpcnew";
            string RENAME_URL = SERVER_BASE_URL_RPC + "/api/v1/computer/rename";
            IniFile settingsIni = new IniFile("RPCSettings.ini");
            string rpctype = settingsIni.Read("RPCType", "General Settings");
            string hostuser = settingsIni.Read("HostUser", "General Settings");
            string username = string.Empty;

            // For host setups the user name is looked up in up to two places. RegSettings is tried
            // first, and only an empty value falls through to the HostUser choice below. Every
            // other setup type goes straight to the DesktopIconClick section.
            if (rpctype == "host")
            {
                username = settingsIni.Read("Username", "RegSettings");
                if (string.IsNullOrEmpty(username))
                {
                    // A HostUser of "0", or none at all, selects the RPCEnterprise section. Any
                    // other value selects DesktopIconClick.
                    if (hostuser == "0" || string.IsNullOrEmpty(hostuser))
                    {
                        username = settingsIni.Read("Username", "RPCEnterprise");
                    }
                    else
                    {
                        username = settingsIni.Read("Username", "DesktopIconClick");
                    }
                }
            }
            else
            {
                username = settingsIni.Read("Username", "DesktopIconClick");
            }
            // The AT section is keyed by user name, so this lookup depends on username having been
            // resolved above. The value is sent as proxy_topic.
            string at = settingsIni.Read(username, "AT");
            string HostToken = string.Empty;
            // Host setups read HostAT from a section named after the user. Other types read
            // ViewerAT from the shared AT section.
            if (rpctype == "host")
                HostToken = settingsIni.Read("HostAT", username);
            else
                HostToken = settingsIni.Read("ViewerAT", "AT");

            // The description is read through the Unicode-aware ini reader because it may hold
            // non-ASCII text. That text is sent as UTF-8 percent escapes, so "é" travels as
            // "%c3%a9".
            IniFileForUnicode iniUni = new IniFileForUnicode("HostDesc.ini");
            string strhostdesc = iniUni.ReadUnicodeData("Host Description", "RegSettings");

            string RPCVersion = settingsIni.Read("ProductVersion", "General Settings");
            string ProxyUsername = settingsIni.Read("ProxyUsername", "LocalProxy");
            string ProxyPassword = settingsIni.Read("ProxyPassword", "LocalProxy");

            // Every value is URL-encoded, so the body is plain ASCII and the ASCII byte conversion
            // in RenamePostRequest loses nothing.
            string postData = "token=" + HttpUtility.UrlEncode(HostToken) + "&proxy_topic=" + HttpUtility.UrlEncode(at) + "&newdevice_name=" + HttpUtility.UrlEncode(strhostdesc, System.Text.Encoding.UTF8) + "&identifier=" + HttpUtility.UrlEncode(strBackupAgent);
            // Only the name and identifier fields are logged. The token and proxy_topic values
            // stay out of the log.
            Log.WriteErrorLog("Postdata 360 renaming [newdevice_name=" + HttpUtility.UrlEncode(strhostdesc, System.Text.Encoding.UTF8) + "&identifier=" + HttpUtility.UrlEncode(strBackupAgent) + "]");
            RenamePostRequest(RENAME_URL, postData, RPCVersion, ProxyUsername, ProxyPassword);
        }
        /// <summary>
        /// Sends the form body synchronously and reports only through the log. JSON answers are
        /// read with JavaScriptSerializer. A 200 answer counts as success only when its body says
        /// so, and failures are handled in the WebException catch below.
        /// </summary>
        private void RenamePostRequest(string url, string postData, string RPCVersion, string ProxyUsername, string ProxyPassword)
        {
            string errorType = string.Empty;
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            // With redirects turned off, a 3xx status comes back as a normal response instead of
            // being followed, so it lands in the non-OK branch below.
            webRequest.AllowAutoRedirect = false;
            webRequest.KeepAlive = false;
            // Timeout bounds GetRequestStream and GetResponse, and ReadWriteTimeout bounds the
            // stream reads and writes. Both are 30 seconds.
            webRequest.Timeout = 30000;
            webRequest.ReadWriteTimeout = 30000;
            webRequest.Method = "POST";
            // A proxy and its credentials are set only when both user name and password are saved.
            // Otherwise the request keeps its default proxy handling.
            if (!string.IsNullOrEmpty(ProxyUsername) && !string.IsNullOrEmpty(ProxyPassword))
            {
                webRequest.Proxy = WebRequest.DefaultWebProxy;
                webRequest.Credentials = new NetworkCredential(ProxyUsername, ProxyPassword);
                webRequest.Proxy.Credentials = new NetworkCredential(ProxyUsername, ProxyPassword);
            }
            // ContentLength has to match the bytes written, so it is taken from the byte array.
            // With ASCII that is one byte per character of postData.
            byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(postData);
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.ContentLength = postBytes.Length;
            // The user agent is the AGENT field followed by the product version read from
            // RPCSettings.ini.
            webRequest.UserAgent = AGENT + RPCVersion;

            try
            {
                // The body must be written and the stream closed before GetResponse is called.
                using (Stream PostOfRequest = webRequest.GetRequestStream())
                {
                    PostOfRequest.Write(postBytes, 0, postBytes.Length);
                }
                // GetResponse throws a WebException for error statuses such as 401 or 500, so
                // those bodies are handled in the catch block rather than here.
                using (var httpWebResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    StreamReader responseStreamReader = new StreamReader(httpWebResponse.GetResponseStream());
                    string responseText = responseStreamReader.ReadToEnd();
                    string Status = string.Empty;
                    string code = string.Empty;
                    string strResult = string.Empty;
                    Log.WriteErrorLog("result : [" + responseText + "]");
                    var js = new JavaScriptSerializer();
                    js.MaxJsonLength = Int32.MaxValue;
                    // The as-cast gives null when the JSON is not an object, for example a bare
                    // array or string.
                    Dictionary<string, object> temp = js.DeserializeObject(responseText) as Dictionary<string, object>;
                    object Outval = new object();
                    // Success needs the strings "OK" and "200". A body
                    // {"status":"OK","code":200,"message":"done"} deserializes code as the number
                    // 200, whose ToString is "200", so "done" is logged.
                    if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (temp.TryGetValue("status", out Outval))
                        {
                            Status = Outval.ToString();
                            if (temp.TryGetValue("code", out Outval))
                            {
                                code = Outval.ToString();
                            }

                            if (Status == "OK" && code == "200")
                            {
                                if (temp.TryGetValue("message", out Outval))
                                {
                                    strResult = Outval.ToString();
                                    Log.WriteErrorLog("BriveDor360 Rename Result : [" + strResult + "]");
                                }
                            }
                        }
                    }
                    else
                    {
                        // This branch is reached by any non-200 status that did not throw, such as
                        // an unfollowed redirect. It returns early, and the using block still
                        // disposes the response.
                        errorType = "NO INTERNET";
                        return;
                    }
                    httpWebResponse.Close();
                    responseStreamReader.Close();
                }
            }
            catch (WebException ex)
            {
                // Reads and logs the error body that the server sent with a failing status.
                try
                {
                    // ex.Response is null when no HTTP response arrived, as with a timeout or
                    // failed name lookup. Then this line throws, and the er2 catch logs the
                    // exception.
                    using (var stream = ex.Response.GetResponseStream())
                    using (var reader = new StreamReader(stream))
                    {
                        string status = string.Empty;
                        string description = string.Empty;
                        try
                        {
                            var responseMessage = reader.ReadToEnd();
                            Log.WriteErrorLog("Exception at BriveDor360 Rename [" + responseMessage + "]");
                            var js = new JavaScriptSerializer();
                            js.MaxJsonLength = Int32.MaxValue;
                            Dictionary<string, object> temp = js.DeserializeObject(responseMessage) as Dictionary<string, object>;
                            object Outval = new object();
                            // The status comes from the body's status field. The description is
                            // the first entry of the errors list parsed through RootObject, or
                            // null when that list is empty.
                            if (temp.TryGetValue("status", out Outval))
                            {
                                status = Outval.ToString();
                                var result = js.Deserialize<RootObject>(responseMessage);
                                description = result.errors.FirstOrDefault()?.description;
                            }
                        }
                        catch (Exception er)
                        {
                            Log.WriteErrorLog("Exception at BriveDor360 Rename " + er);
                        }
                        // Every case logs the same line with the description, so the status value
                        // only changes which case is taken, not the output.
                        switch (status)
                        {
                            case "FORBIDDEN":
                                Log.WriteErrorLog("Exception Error type @ BriveDor360 Rename : " + description);
                                break;
                            case "UNAUTHORIZED":
                                Log.WriteErrorLog("Exception Error type @ BriveDor360 Rename : " + description);
                                break;
                            case "INTERNAL_SERVER_ERROR":
                                Log.WriteErrorLog("Exception Error type @ BriveDor360 Rename : " + description);
                                break;
                            case "BAD_REQUEST":
                                Log.WriteErrorLog("Exception Error type @ BriveDor360 Rename : " + description);
                                break;
                            default:
                                Log.WriteErrorLog("Exception Error type @ BriveDor360 Rename : " + description);
                                break;
                        }
                    }
                }
                catch (Exception er2)
                {
                    Log.WriteErrorLog("exception @ Brivedor360 Rename : [" + er2.ToString() + "]");
                }
            }
            catch (Exception er1)
            {
                Log.WriteErrorLog("exception @ Brivedor360 Rename outer catch : [" + er1.ToString() + "]");
            }
        }
        #endregion
        #region Kill process and childrens
        /// <summary>
        /// Kill the process and its Children 
        /// </summary>
        /// <param name="pid"></param>
        private void KillProcessAndChildren(int pid)
        {
            // Returns at once for pid 0, so the walk never starts from that entry.
            if (pid == 0)
            {
                return;
            }
            // WMI lists the direct children. The recursion runs before the parent is killed, so
            // descendants die first. For a tree 100→200→300 the kill order is 300, 200, 100.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher
                    ("Select * From Win32_Process Where ParentProcessID=" + pid))
            using (ManagementObjectCollection moc = searcher.Get())
            {
                foreach (ManagementObject mo in moc)
                {
                    KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                }
            }
            try
            {
                // GetProcessById throws ArgumentException when the process has already exited, and
                // that case is ignored. Other failures, such as access denied on Kill, reach the
                // caller.
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (System.ArgumentException)
            {
            }
        }
        #endregion

        #region Check for Visual C Redistributable for PrinterVSRedist
        public string ProgramFilesx86()
        {
            // An 8-byte pointer means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process on 64-bit Windows. Either way the OS is 64-bit and has a separate x86
            // Program Files folder.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            // On 32-bit Windows ProgramFiles is the only Program Files folder.
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        #endregion
        #region Visual redistributable 2008

        /// <summary>
        /// Install the Redistributable
        /// </summary>
        private void DownloadVCR2008(string Downloadurl)
        {
            // Set when removing old installers fails. A unique file name is then used so the
            // download does not hit a file that could not be deleted.
            bool isFileLocked = false;
            // These ServicePointManager settings are process-wide and apply to every later request
            // made by this process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            IniFile pathini = new IniFile("Path.INI");
            // App.dataPath is joined to file names by plain concatenation below, so the value in
            // Path.INI has to end with a path separator.
            App.dataPath = pathini.Read("path", "Path");
            IniFile inirpc = new IniFile("RPCSettings.ini");
            string RpcType = inirpc.Read("RPCType", "General Settings");
            // Viewer setups do not need this runtime, so the window just closes without
            // downloading.
            if (RpcType != "viewer")
            {
                WebClient webClient;
                try
                {
                    string commonPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    string foldername = GetApplicationFolderName();
                    // Deletes every vcredis*.exe in the CommonApplicationData folder named by
                    // GetApplicationFolderName. The first failure, including a missing folder,
                    // stops the loop and sets isFileLocked.
                    string[] files = Directory.GetFiles(Path.Combine(commonPath, foldername), "vcredis*.exe");
                    foreach (string file in files)
                    {
                        File.Delete(file);
                        Log.WriteErrorLog("Deleted: " + Path.GetFileName(file));
                    }
                }
                catch (Exception er)
                {
                    isFileLocked = true;
                    Log.WriteErrorLog(" Exception While Deleteing existing vcredist2008 file [" + er.ToString() + "]");
                }
                // The fixed name is used when cleanup succeeded. Otherwise the RandomString(4)
                // result is appended after "vcredist2008_".
                if (!isFileLocked)
                {

                    // exeName is a field, not a local, because InstallVcredist2008 reads it after
                    // the asynchronous download finishes. Nothing may change it in between.
                    exeName = "vcredist2008.exe";
                }
                else
                {
                    string strRandom = RandomString(4);
                    exeName = "vcredist2008_" + strRandom + ".exe";
                }
                webClient = new System.Net.WebClient();
                var source = new Uri(Downloadurl);
                // Both handlers are attached before DownloadFileAsync starts, so no progress or
                // completion event is missed.
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient2008_DownloadProgressChanged);
                //start the download
                webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(vcredist2008_DownloadFileCompleted);
                // The download goes to a HelpDesk subfolder of App.dataPath for that product name,
                // and straight into App.dataPath otherwise.
                if (App.strProductname == "HelpDesk")
                    webClient.DownloadFileAsync(source, App.dataPath + @"\HelpDesk\" + exeName);
                else
                    webClient.DownloadFileAsync(source, App.dataPath + exeName);
            }
            else
            {
                Log.WriteErrorLog("Vieweronly setup, visual2008 redistribuatable not require");
                this.Close();
            }
        }


        /// <summary>
        /// Completed event when download setup exe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vcredist2008_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // When the download failed, Dispatcher.Invoke runs Shutdown and Close on the UI
                // thread whichever thread raised the event. The ?. operators skip this when there
                // is no current application or dispatcher.
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Download Error VCR2008 " + e.Error);
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {

                        System.Windows.Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                // Detaching the handlers stops the WebClient from holding references to this
                // window after the download.
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= WebClient2008_DownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= vcredist2008_DownloadFileCompleted;
                }
                // The installer runs only after a download that completed without error.
                InstallVcredist2008();
            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - vcredist2008_DownloadFileCompleted [" + er.ToString() + "]");
            }
        }

        /// <summary>
        /// Process to show the download process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebClient2008_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Log.WriteErrorLog("VC2008 - [" + e.ProgressPercentage + "]");
        }

        /// <summary>
        /// To start the installation process
        /// </summary>
        private void InstallVcredist2008()
        {
            try
            {
                // App.dataPath is read again from Path.INI here instead of relying on the value
                // set when the download began.
                IniFile myINIFile = new IniFile("Path.INI");
                App.dataPath = myINIFile.Read("path", "Path");
                if (App.strProductname == "HelpDesk")
                {
                    // For the HelpDesk product the installer is looked for in the HelpDesk
                    // subfolder of App.dataPath.
                    if (File.Exists(App.dataPath + @"HelpDesk\" + exeName))
                    {
                        ProcessStartInfo vs2008 = new ProcessStartInfo();
                        vs2008.FileName = App.dataPath + "\\HelpDesk\\" + exeName;
                        vs2008.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";

                        // Process.Start returns without waiting for the installer. The
                        // Vcredist2008 flag is written right after launch, so it records that the
                        // installer started, not that it finished.
                        Process.Start(vs2008);
                        IniFile inifile = new IniFile("RPCSettings.ini");
                        inifile.Write("Vcredist2008", "1", "General Settings");
                        Log.WriteErrorLog(" vcredist2008 file installed successfully ");

                    }
                    else
                    {
                        Log.WriteErrorLog(" vcredist2008 file not available, not able to install ");
                        this.Close();
                    }
                }
                else
                {
                    if (File.Exists(App.dataPath + exeName))
                    {
                        ProcessStartInfo vs2008 = new ProcessStartInfo();
                        vs2008.FileName = App.dataPath + exeName;
                        vs2008.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";

                        Process.Start(vs2008);
                        IniFile inifile = new IniFile("RPCSettings.ini");
                        inifile.Write("Vcredist2008", "1", "General Settings");
                    }
                    else
                    {
                        Log.WriteErrorLog(" vcredist2008 file not available, not able to install ");
                        this.Close();
                    }
                }
                // The window closes on every path that does not throw, including right after the
                // installer is launched.
                this.Close();
            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - InstallVcredist2008" + er.ToString());
                this.Close();
            }
        }
        #endregion
        #region Performance Viewer

        /// <summary>
        /// This method is used to download performance viewer
        /// </summary>
        private void DownloadPerfViewer(string Downloadurl)
        {
            // Process-wide TLS and certificate settings, as in the other download methods.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            // The zip goes directly into App.dataPath. ExtractPerfViewerzip rebuilds the same
            // path, so the two names must stay the same.
            string zipPath = App.dataPath + @"CalvaBexPerformance.zip";
            Log.WriteErrorLog("ZipPath - [" + zipPath + "]");
            IniFile inirpc = new IniFile("RPCSettings.ini");
            WebClient webClient;
            webClient = new System.Net.WebClient();
            var source = new Uri(Downloadurl);

            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientPerfViewer_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(PerfViewerzip_DownloadFileCompleted);
            // The download starts without any setup-type check. Extraction happens only in the
            // completion handler.
            webClient.DownloadFileAsync(source, zipPath);
        }
        /// <summary>
        /// This completed function will be called when we complete Performance viewer downloading
        /// To extract the Performance viewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PerfViewerzip_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // When the download failed, the application shuts down on the UI thread without
                // extracting.
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Download Error PerfViewerzip " + e.Error);
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {

                        System.Windows.Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= WebClientPerfViewer_DownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= PerfViewerzip_DownloadFileCompleted;
                }
                // Extraction runs only after a download with no error.
                ExtractPerfViewerzip();

            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - PerfViewerzip_DownloadFileCompleted [" + er.ToString() + "]");
            }
        }
        /// <summary>
        /// Kills running performance viewers started from the app package folder
        /// </summary>
        private static void KillPerformanceViewer()
        {
            // Finds processes by name, then kills only those whose executable path contains
            // "Packages". The match is case-sensitive. If reading one MainModule throws, the outer
            // catch logs it and no later process in the list is checked.
            try
            {
                Process[] processes = Process.GetProcessesByName("RPCPerfViewer");
                if (processes.Length > 0)
                {
                    foreach (var proc in processes)
                    {
                        string perfpath = string.Empty;
                        perfpath = proc.MainModule.FileName;
                        Log.WriteErrorLog("RPCPerfViewer path [" + perfpath + "]");
                        if (!string.IsNullOrEmpty(perfpath) && perfpath.Contains(@"Packages"))
                            proc.Kill();
                    }
                }
            }
            catch (Exception er)
            {
                Log.WriteErrorLog("Exception @ While killing RPCPerfViewer [" + er.ToString() + "]");
            }
        }

        private void ExtractPerfViewerzip()
        {
            try
            {
                // These paths must match the download target in DownloadPerfViewer and end up
                // under App.dataPath.
                string zipPath = App.dataPath + @"CalvaBexPerformance.zip";
                string extractPath = App.dataPath + @"CalvaBexPerformance\";
                Log.WriteErrorLog("ZipPath [" + zipPath + "] ApplicationPath [" + extractPath + "]");
                try
                {
                    // Running viewers are killed first so their files are not locked. The old
                    // folder is then removed because ZipFile.ExtractToDirectory throws when a
                    // target file already exists.
                    KillPerformanceViewer();
                    if (Directory.Exists(extractPath))
                        Directory.Delete(extractPath, true);
                }
                catch (Exception er)
                {
                    // A cleanup failure is only logged, and extraction is still attempted.
                    Log.WriteErrorLog("E @ EPV [" + er.ToString() + "]");
                }
                // If extraction throws, the outer catch logs it. The flag is then not written and
                // the process keeps running.
                ZipFile.ExtractToDirectory(zipPath, extractPath);
                // A one-second pause before the flag is written and the process ends.
                Thread.Sleep(1000);
                IniFile inirpc = new IniFile("RPCSettings.ini");
                inirpc.Write("PerformanceViewerzip", "yes", "General Settings");
                this.Close();
                // Environment.Exit ends the whole process with code 0, whatever other windows or
                // threads are still running.
                Environment.Exit(0);
            }
            catch (Exception er)
            {
                Log.WriteErrorLog(@"E @  ExtractViewer32zip [" + er.ToString() + "]");
            }
        }


        /// <summary>
        /// This method is used to show the progress of downloading the performance viewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebClientPerfViewer_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Log.WriteErrorLog("PerfViewer - [" + e.ProgressPercentage + "]");
        }
        #endregion

        #region FFmpeg Downloader

        /// <summary>
        /// Downloads to the path the caller gives. The completion handler then copies from a fixed
        /// ProgramData location, so strDownloadPath must point there for the copy to find the file.
        /// </summary>
        private void Download32bitFFmpegExe(string Downloadurl, string strDownloadPath)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);

            WebClient webClient;
            webClient = new System.Net.WebClient();
            var source = new Uri(Downloadurl);

            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FFmpeg_Client_32bitFFmpegExe_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(FFmpeg_Client_32FFmpegExe_DownloadFileCompleted);
            webClient.DownloadFileAsync(source, strDownloadPath);
        }

        private void FFmpeg_Client_32bitFFmpegExe_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Log.WriteErrorLog("32bitFFmpegExe - [" + e.ProgressPercentage + "]");
        }

        private void FFmpeg_Client_32FFmpegExe_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // When the download failed, the application shuts down on the UI thread and no
                // copy is made.
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Download Error FFmpeg_Client " + e.Error);
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {

                        System.Windows.Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                // Detaches the handlers before the copy, which ends the process.
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= FFmpeg_Client_32bitFFmpegExe_DownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= FFmpeg_Client_32FFmpegExe_DownloadFileCompleted;
                }

                //copy ffmpeg.exe from programdata folder to program files folder
                CopyFFmpegProgramDataFolderToProgramFiles();
            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - Viewer32bitzip_DownloadFileCompleted [" + er.ToString() + "]");
            }
        }

        private void CopyFFmpegProgramDataFolderToProgramFiles()
        {
            try
            {
                // The source is CommonApplicationData\<product>\ffmpeg.exe, and the destination is
                // the same product folder under the x86 Program Files path chosen by
                // ProgramFilesx86.
                string commonPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                string productname = GetProductName();
                string sourceFile = commonPath + "\\" + productname + "\\ffmpeg.exe";
                string destinationFile = string.Empty;

                destinationFile = ProgramFilesx86() + "\\" + productname + "\\ffmpeg.exe";
                Log.WriteErrorLog(@"SourcePath [" + sourceFile + "] DestPath [" + destinationFile + "]");
                // A missing source file is skipped without an error, and only the paths in the log
                // show what happened.
                if (File.Exists(sourceFile))
                {
                    // The copy overwrites an existing ffmpeg.exe. A missing target folder or lack
                    // of write access throws, and the exception is logged.
                    File.Copy(sourceFile, destinationFile, true);
                }
            }
            catch (Exception er)
            {
                Log.WriteErrorLog(@"E @ CFFPDP [" + er.ToString() + "]");
            }

            // The process exits with code 1 on every path, whether the copy worked, was skipped or
            // failed.
            Environment.Exit(1);
            System.Windows.Application.Current.Shutdown();
        }
        #endregion
        #region Viewer 32bit Dwonloader

        /// <summary>
        /// This method is used to download viewer client 
        /// </summary>
        private void Download32bitViewer(string Downloadurl)
        {
            // Process-wide TLS and certificate settings, as in the other download methods.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            // The zip goes directly into App.dataPath. ExtractViewer32zip rebuilds this path, so
            // the names must match.
            string zipPath = App.dataPath + @"CalvaBexViewer.zip";
            Log.WriteErrorLog("ZipPath - [" + zipPath + "]");
            Log.WriteErrorLog("Downloadurl [" + Downloadurl + "]");
            IniFile inirpc = new IniFile("RPCSettings.ini");
            WebClient webClient;
            webClient = new System.Net.WebClient();
            var source = new Uri(Downloadurl);

            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient32bitViewer_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Viewer32bitzip_DownloadFileCompleted);
            // The download starts without any setup-type check. Extraction happens only in the
            // completion handler.
            webClient.DownloadFileAsync(source, zipPath);
        }
        /// <summary>
        /// This method is used to show the progress of downloading the viewer client
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebClient32bitViewer_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Log.WriteErrorLog("32bitViewer - [" + e.ProgressPercentage + "]");
        }
        /// <summary>
        /// This completed function will be called when we complete viewer downloading
        /// To extract the 32 bit viewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Viewer32bitzip_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // When the download failed, the application shuts down on the UI thread without
                // extracting.
                if (e.Error != null)
                {
                    Log.WriteErrorLog("Download Error Viewer32bitzip " + e.Error);
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {

                        System.Windows.Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= WebClient32bitViewer_DownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= Viewer32bitzip_DownloadFileCompleted;
                }
                // Extraction runs only after a download with no error.
                ExtractViewer32zip();

            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - Viewer32bitzip_DownloadFileCompleted [" + er.ToString() + "]");
            }
        }
        /// <summary>
        /// This method is used to extract viewer 32 bit zip
        /// </summary>
        private void ExtractViewer32zip()
        {
            try
            {
                string zipPath = App.dataPath + @"CalvaBexViewer.zip";
                string extractPath = App.dataPath + @"CalvaBexViewer\";
                Log.WriteErrorLog("ZipPath [" + zipPath + "] ApplicationPath [" + extractPath + "]");
                // The target folder is not cleared first. If any file it would write already
                // exists, ExtractToDirectory throws, and the outer catch logs it and exits.
                ZipFile.ExtractToDirectory(zipPath, extractPath);
                Thread.Sleep(1000);
                IniFile inirpc = new IniFile("RPCSettings.ini");
                // App.StoreAppViewerzip decides which of the two flags records the finished
                // extraction.
                if (App.StoreAppViewerzip)
                {
                    inirpc.Write("StoreAppViewerzip", "yes", "General Settings");
                }
                else
                {
                    inirpc.Write("b32Viewerzip", "yes", "General Settings");
                }

                // Only files at the top level of the extracted folder are copied into
                // App.dataPath. Subfolders stay where they were extracted.
                if (Directory.Exists(extractPath))
                {
                    foreach (string sourcePath in Directory.GetFiles(extractPath))
                    {
                        string fileName = Path.GetFileName(sourcePath);
                        // Both tests are case-sensitive. "Settings.ini" is skipped by the first
                        // and "Path.INI" by the second, but a name like "Other.INI" would still be
                        // copied.
                        if (!fileName.Contains(".ini") && !fileName.Contains("Path.INI"))
                        {
                            string destPath = Path.Combine(App.dataPath, fileName);
                            try
                            {
                                File.Copy(sourcePath, destPath, true);
                            }
                            catch (Exception e)
                            {
                                // A failed copy is logged and the loop moves on to the next file.
                                Log.WriteErrorLog(@"E@ copying file [" + e.ToString() + "]" + destPath + "]");
                            }

                        }
                    }
                }

                else
                {
                    Log.WriteErrorLog(@"Path not existed [" + extractPath + "]");
                }
                try
                {
                    // The first of two fixed package folders under LocalApplicationData is used
                    // when it exists. Otherwise the second is taken without checking that it
                    // exists.
                    string userprofilefolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Packages\SelmeRiaCorp.CalvaBex_2387a1vc3cyww\";


                    if (!System.IO.Directory.Exists(userprofilefolder))
                    {
                        userprofilefolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Packages\SelmeRiaCorp.CalvaBex_dv814fccbkvne\";
                    }
                    // The chosen package folder is saved as the "path" value in the application
                    // ini.
                    ApplicationIniFile.GetInstance.Write("path", userprofilefolder, @"Path");
                    // Renames the AppStoreDnDConsole executable to the DnDConsole name inside the
                    // package folder. File.Move throws if the source is missing or the target
                    // already exists, and that is logged.
                    File.Move(userprofilefolder + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.AppStoreDnDConsole) + ".exe", userprofilefolder + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.DnDConsole) + ".exe");
                }
                catch (Exception e)
                {
                    Log.WriteErrorLog(@"E@ writing path value in ini [" + e.ToString() + "]");
                }
                this.Close();
                // The process exits with code 0 after extraction, whether or not the copy and
                // rename steps succeeded.
                Environment.Exit(0);
            }
            catch (Exception er)
            {
                // A failure here also closes the window and exits with code 0.
                Log.WriteErrorLog(@"E @  ExtractViewer32zip [" + er.ToString() + "]");
                this.Close();
                Environment.Exit(0);
            }
        }
        #endregion

        #region Printer Visual Redistributable
        /// <summary>
        /// Install the Server Redistributable
        /// </summary>
        private void DownloadPrinterVCRedist(string Downloadurl)
        {
            // Set when the old installer cannot be deleted, so the new download gets a distinct
            // name.
            bool isFileLocked = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            IniFile pathini = new IniFile("Path.INI");
            App.dataPath = pathini.Read("path", "Path");
            Log.WriteErrorLog("app data path [" + App.dataPath + "]");
            // An empty path is read once more after two seconds. If it is still empty, the method
            // carries on with it.
            if (string.IsNullOrEmpty(App.dataPath))
            {
                Thread.Sleep(2000);
                App.dataPath = pathini.Read("path", "Path");
            }
            IniFile settingsIni = new IniFile("RPCSettings.ini");
            string RpcType = settingsIni.Read("RPCType", "General Settings");
            // HelpDesk and viewer-only setups skip this download and only close the window.
            if (App.strProductname != "HelpDesk")
            {
                if (RpcType != "viewer")
                {
                    try
                    {

                        // App.dataPath is replaced by a CommonApplicationData folder chosen by
                        // setup type. It ends with a backslash, so App.dataPath + exeName forms a
                        // valid file path.
                        if (SetupTypeEnum.Host == ProductInfo.SetupType)
                        {
                            App.dataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host) + @"\";
                            Log.WriteErrorLog("host app data path [" + App.dataPath + "]");
                        }
                        else
                        {
                            App.dataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + @"\";
                            Log.WriteErrorLog("full setup app data path [" + App.dataPath + "]");
                        }
                        // The Exists check limits the catch to real delete failures, such as a
                        // file still in use.
                        if (File.Exists(App.dataPath + @"\PrinterVSredist.exe"))
                            File.Delete(App.dataPath + @"\PrinterVSredist.exe");
                    }
                    catch (Exception er)
                    {
                        isFileLocked = true;
                        Log.WriteErrorLog("Exception While Deleteing existing PrinterVSredist file [" + er.ToString() + "]");
                    }
                    if (!isFileLocked)
                    {
                        exeName = "PrinterVSredist.exe";
                    }
                    else
                    {
                        // On a failed delete, the RandomString(4) result is appended straight
                        // after "PrinterVSredist", with no separator.
                        string strRandom = RandomString(4);
                        exeName = "PrinterVSredist" + strRandom + ".exe";
                    }
                    // The chosen name is saved in RPCSettings.ini, so the actual file name can be
                    // found after this process ends.
                    settingsIni.Write("PrinterVSredistName", exeName, "General Settings");
                    WebClient webClient;
                    webClient = new System.Net.WebClient();
                    var source = new Uri(Downloadurl);
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientDownloadProgressChanged);
                    //start the download
                    webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(printerVcredist_DownloadFileCompleted);
                    // Handlers are attached before the download starts, so no event is missed.
                    webClient.DownloadFileAsync(source, App.dataPath + exeName);
                }
                else
                {
                    Log.WriteErrorLog("Vieweronly setup, visual redistribuatable not installing");
                    this.Close();
                }
            }
            else
            {
                Log.WriteErrorLog("Product is helpdesk, VS printer redistribuatable not installing");
                this.Close();
            }
        }
        /// <summary>
        /// Completed event when download setup exe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void printerVcredist_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // When the download failed, the application shuts down on the UI thread.
                if (e.Error != null)
                {
                    Log.WriteErrorLog("PrinterVcredist Download Error " + e.Error);
                    System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                    {

                        System.Windows.Application.Current.Shutdown();
                        this.Close();
                    });
                    return;
                }
                if (sender is WebClient)
                {
                    ((WebClient)sender).DownloadProgressChanged -= WebClientDownloadProgressChanged;
                    ((WebClient)sender).DownloadFileCompleted -= printerVcredist_DownloadFileCompleted;
                }

                // A successful download is only logged. This handler does not run the file, and it
                // shuts the application down just as on failure.
                Log.WriteErrorLog("Printer VC redist download completed successfully");
                System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                {
                    System.Windows.Application.Current.Shutdown();
                    this.Close();
                });

            }
            catch (Exception er)
            {
                Log.WriteErrorLog(" Exception in - vcredist_DownloadFileCompleted [" + er.ToString() + "]");
            }
        }
        #endregion

        #region Visual redistributable

        /// <summary>
        /// Install the Redistributable
        /// </summary>
        private void DownloadVCR12(string Downloadurl)
        {
            // Set when deleting the old vcredist.exe fails, so a distinct name is used instead.
            bool isFileLocked = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            IniFile pathini = new IniFile("Path.INI");
            App.dataPath = pathini.Read("path", "Path");
            IniFile inirpc = new IniFile("RPCSettings.ini");
            string RpcType = inirpc.Read("RPCType", "General Settings");
            if (App.strProductname != "HelpDesk")
            {
                if (RpcType != "viewer")
                {
                    WebClient webClient;
                    try
                    {
                        // File.Delete does not throw for a missing file, so the flag is set only
                        // by real failures such as a locked file or a missing folder.
                        File.Delete(App.dataPath + "vcredist.exe");
                    }
                    catch (Exception er)
                    {
                        isFileLocked = true;
                        Log.WriteErrorLog(" Exception While Deleteing existing setup file [" + er.ToString() + "]");
                    }
                    if (!isFileLocked)
                    {

                        exeName = "vcredist.exe";
                    }
                    else
                    {
                        // On a failed delete, the RandomString(4) result is appended after
                        // "vcredist", with no separator.
                        string strRandom = RandomString(4);
                        exeName = "vcredist" + strRandom + ".exe";
                    }
                    webClient = new System.Net.WebClient();
                    var source = new Uri(Downloadurl);
                    // exeName is set before the download starts, so a completion handler that
                    // reads it sees this name.
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientDownloadProgressChanged);
                    //start the download

                    webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(vcredist_DownloadFileCompleted);
                    if (App.strProductname == "HelpDesk")
                        webClient.DownloadFileAsync(source, App.dataPath + @"\HelpDesk\" + exeName);
                    else
                        webClient.DownloadFileAsync(source, App.dataPath + exeName);





                }

                else
                {
                    // Viewer-only setups skip the download and close the window.
                    Log.WriteErrorLog("Vieweronly setup, visual redistribuatable not installing");
                    this.Close();
                }
            }
            else
            {
                Log.WriteErrorLog("Product is helpdesk, visual redistribuatable not installing");
                this.Close();
            }

        }
        #endregion
    }
}
