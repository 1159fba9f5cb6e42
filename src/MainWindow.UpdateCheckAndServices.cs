/*
 * Handles the window's post-install and maintenance work. It starts the host UI after a fresh or
 * overriding install, checks that expected folders and files exist, decides whether an auto-update
 * run should go ahead, and downloads and silently installs the WebView2 setup.
 * AutoUpdateTriggerCheck reads RPCSettings.ini and ends the process through ResetScheduler, Close
 * and Environment.Exit when a guard blocks the run. Otherwise it compares the web and local
 * versions before calling button_Click. The WebView2 work runs from the download, through its
 * completion handler, to InstallWebView2Setup on a pool thread, sharing the WebViewExeName field;
 * the remaining helpers stop, remove, create or start services and run uninstallers.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Media;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Web.UI;
using System.Net.Sockets;

namespace RPCDownloader
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Starts the host UI only when no process with the HostUI exe name is running. It tries
        /// first as the desktop user and falls back to a direct start when that call does not
        /// return 1. strWorkPath is joined to the exe name with no separator, so it must end with a
        /// backslash.
        /// </summary>
        private void LaunchEntUIInFreshInstallation(string strWorkPath)
        {
            Log.WriteErrorLog("Case 3 Launching Ent RemotePCUIU ");

            bool bNewHostUIRunning = false;
            // GetProcessesByName takes the name without its extension, which is why the mapped exe
            // name is used bare here and gets ".exe" appended for the file checks.
            if (System.Diagnostics.Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI)).Length == 0)
            {
                bNewHostUIRunning = false;
                Log.WriteErrorLog("UI not running, so launching UI");
            }
            else
            {
                bNewHostUIRunning = true;
                Log.WriteErrorLog("UI running, so avoiding Launching");
            }

            if (!bNewHostUIRunning)
            {
                // If the exe is missing from strWorkPath, nothing is started and nothing is logged
                // for that case.
                if (File.Exists(strWorkPath + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe"))
                {
                    // RunAsDesktopUser gets the bare file name, with strWorkPath passed
                    // separately. Any return other than 1 counts as failure and triggers the
                    // direct start below.
                    if (DesktopUser.RunAsDesktopUser(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe", string.Empty, strWorkPath) != 1)
                    {
                        // The fallback Process.Start runs the UI under this process's own account
                        // instead of the desktop user's.
                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo(strWorkPath + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe");
                        p.Start();
                        Log.WriteErrorLog("Case 3 launch desktopuser failed, so launching HostUI]");
                    }

                }

            }
        }

        /// <summary>
        /// Same flow as the fresh-install launcher, but it also logs the exe name, the full path
        /// and the RunAsDesktopUser result so an override install can be traced. A result of 1 is
        /// success and anything else falls back to Process.Start.
        /// </summary>
        private void LaunchEntUIInOverrideInstallation(string strWorkPath)
        {
            Log.WriteErrorLog("Case 4 Launching RemotePCUIU ]");
            Log.WriteErrorLog("Exename [" + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe ]");
            Log.WriteErrorLog("WorkPath [" + strWorkPath + SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe ]");
            // launchResult starts at 0 and is only read inside the launch block, so it matters
            // only when the UI was not already running and the exe exists.
            int launchResult = 0;
            bool bNewHostUIRunning = false;
            if (System.Diagnostics.Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI)).Length == 0)
            {
                bNewHostUIRunning = false;
                Log.WriteErrorLog("UI not running, so launching UI");
            }
            else
            {
                bNewHostUIRunning = true;
                Log.WriteErrorLog("UI running, so avoiding Launching");
            }

            if (!bNewHostUIRunning)
            {
                string strExefilename = SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.HostUI) + ".exe";
                if (File.Exists(strWorkPath + strExefilename))
                {
                    // The result is logged before it is tested, so the log shows the raw return
                    // value even when the fallback start follows.
                    launchResult = DesktopUser.RunAsDesktopUser(strExefilename, string.Empty, strWorkPath);
                    Log.WriteErrorLog("RunAsDesktopUser result [" + launchResult.ToString() + "]");
                    if (launchResult != 1)
                    {
                        Process p = new Process();

                        p.StartInfo = new ProcessStartInfo(strWorkPath + strExefilename);
                        p.Start();
                        Log.WriteErrorLog("Case 4 launch desktopuser failed, so launching HostUI]");
                    }
                    else
                    {
                        Log.WriteErrorLog("exe launched successfully ");

                    }

                }
            }
        }
        /// <summary>
        /// Returns true only if every folder and file listed for the chosen layout exists. Each
        /// missing item is logged rather than stopping at the first, so one call reports the whole
        /// gap. "RpcApp" checks RpcAppFolderStructure under the fixed RpcApp subpath, "zip" checks
        /// ZipFolderStructure directly under the base path, and any other value returns true
        /// without checking anything.
        /// </summary>
        bool CheckRPCAPPFolderDownloadStatus(string Foldername)
        {
            bool isvalid = true;
            try
            {

                // Location is the assembly's file path, so cutting at the last backslash and
                // trimming yields its folder: "C:\Apps\Tool\app.exe" becomes "C:\Apps\Tool".
                string productDir = Assembly.GetExecutingAssembly().Location.TrimEnd('\\');
                string productBasePath = productDir.Substring(0, productDir.LastIndexOf('\\') + 1).TrimEnd('\\');
                switch (Foldername)
                {
                    case "RpcApp":

                        // The trailing backslash does no harm because Path.Combine joins each
                        // folder key onto it.
                        string rpcAppFolderPath = productBasePath + "\\RemotePCPerformance\\RpcApp\\";

                        foreach (var folder in RpcAppFolderStructure)
                        {
                            var folderPath = Path.Combine(rpcAppFolderPath, folder.Key);
                            // A missing folder does not skip its file checks, so every file listed
                            // for it is also logged as missing.
                            if (!Directory.Exists(folderPath))
                            {
                                Log.WriteErrorLog($"Missing folder: {folder.Key}");
                                isvalid = false;
                            }
                            foreach (var file in folder.Value)
                            {
                                if (!File.Exists(Path.Combine(folderPath, file)))
                                {
                                    Log.WriteErrorLog($"Missing file: {file} in {folder.Key}");
                                    isvalid = false;
                                }
                            }
                        }
                        break;
                    case "zip":
                        // Zip layout keys are combined straight onto the assembly folder, with no
                        // extra subpath in between.
                        foreach (var folder in ZipFolderStructure)
                        {
                            string zipFolderPath = Path.Combine(productBasePath, folder.Key);
                            if (!Directory.Exists(zipFolderPath))
                            {
                                Log.WriteErrorLog($"Missing folder: {folder.Key}");
                                isvalid = false;
                            }
                            foreach (var file in folder.Value)
                            {
                                if (!File.Exists(Path.Combine(zipFolderPath, file)))
                                {
                                    Log.WriteErrorLog($"Missing file: {file} in {folder.Key}");
                                    isvalid = false;
                                }
                            }
                        }
                        break;


                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the result gathered so far is returned; that is still
                // true if nothing was found missing before the throw.
                Log.WriteErrorLog("CheckRPCAPPFolderDownloadStatus [" + ex.ToString() + "]");

            }
            return isvalid;
        }
        /// <summary>
        /// Returns the name of the folder holding the running assembly. For "C:\Apps\Tool\app.exe",
        /// productBasePath becomes "C:\Apps\Tool" and the text after its last backslash, "Tool", is
        /// returned.
        /// </summary>
        public string GetProductName()
        {
            string strPath = string.Empty;
            string productDir = Assembly.GetExecutingAssembly().Location.TrimEnd('\\');
            string productBasePath = productDir.Substring(0, productDir.LastIndexOf('\\') + 1).TrimEnd('\\');

            strPath = productBasePath.Substring(productBasePath.LastIndexOf('\\') + 1);

            return strPath;
        }

        /// <summary>
        /// Starts the WebView2 download and install only when the registry check reports it absent.
        /// The download is asynchronous, so this method returns before anything is installed.
        /// </summary>
        private void CheckMicrosoftEdgeWebview2SetupInstalled()
        {
            IniFile INI = new IniFile("RPCSettings.ini");

            try
            {
                if (!IsMicrosoftEdgeWebview2SetupInstalled())
                {
                    Log.WriteErrorLog("Started downloading MicrosoftEdgeWebview2Setup");
                    DownloadAndInstallMicrosoftEdgeWebview2Setup();
                }
                else
                {
                    Log.WriteErrorLog("MicrosoftEdgeWebview2Setup already Installed");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ DMW [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Acts only when the process was started for an update by the command-line, web-message or
        /// helpdesk-viewer flag; otherwise it just clears App.bShowMainWindow. It then settles on
        /// iResult: 1 is forced for web-message updates, and otherwise a version comparison runs
        /// after a series of guards. Each guard that blocks the update resets the scheduler and
        /// exits, so later code runs only when every guard has passed.
        /// </summary>
        void AutoUpdateTriggerCheck()
        {
            try
            {
                IniFile INI = new IniFile("RPCSettings.ini");
                if (App.bCommandline || App.bAutoupdatefromWebMsgTo || App.bhdViewerAutoUpdate)
                {
                    Log.WriteErrorLog("Downloader launched for auto update RPC");
                    // Check Current Version if the current version is latest close the wndows else Autoupdate
                    int iResult = -1;

                    // Web-message launches skip the trigger-time, session and running-process
                    // guards as well as the version comparison.
                    if (App.bAutoupdatefromWebMsgTo)
                    {
                        Log.WriteErrorLog("Downloader launched from Service for Autoupdate From WebMsgTo - Direct AutoUpdate without any version check");
                        iResult = 1;//Direct AutoUpdate for Webmsg To
                    }
                    else
                    {
                        // HelpDesk checks only the trigger age and its own core viewer process.
                        // The session flags and the codec and viewer process checks below apply to
                        // every other product.
                        if (App.strProductname == "HelpDesk")
                        {
                            // The trigger time is stored as dd-MM-yyyy HH:mm:ss, and
                            // GetTimeDifference turns it into minutes elapsed since then.
                            string readhdautoupdatetime = INI.Read("AutoUpdateTriggerTime", "General Settings").Trim();
                            Log.WriteErrorLog("AutoUpdateTriggerTime: " + readhdautoupdatetime);
                            // Unlike the non-HelpDesk branch, an empty trigger time here does not
                            // stop the update.
                            if (!string.IsNullOrEmpty(readhdautoupdatetime))
                            {
                                double hdminutes = 0;

                                try
                                {
                                    DateTime currentTime = DateTime.Now;
                                    string formattedTime = currentTime.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                                    // The current time is formatted with the same pattern and
                                    // invariant culture so that GetTimeDifference's exact parse of
                                    // it succeeds.
                                    hdminutes = GetTimeDifference(formattedTime, readhdautoupdatetime);
                                    Log.WriteErrorLog("HD Minutes : " + hdminutes.ToString());
                                }
                                catch (Exception hdex1)
                                {
                                    Log.WriteErrorLog("E @ HD AutoUpdate Trigger Check DateFormat Check : " + hdex1.ToString());
                                }
                                // More than 10 minutes since the trigger marks the run as stale. A
                                // trigger at 10:00:00 checked at 10:15:00 the same day gives 15
                                // and exits. A parse failure leaves hdminutes at 0, and a future
                                // trigger gives a negative value; both let the update continue.
                                if (hdminutes > 10)
                                {
                                    ResetScheduler();
                                    Close();
                                    // Environment.Exit ends the process at once, so nothing after
                                    // this branch runs even if closing the window alone would not
                                    // end the application.
                                    Environment.Exit(0);
                                }


                            }
                            try
                            {
                                // One running process with this name is enough; the loop body
                                // exits on its first pass, so it never iterates twice.
                                foreach (Process processes in Process.GetProcessesByName("RPCHelpdeskCoreViewer"))
                                {
                                    Log.WriteErrorLog("HD Viewer contains Insessions, Skiping auto update");

                                    ResetScheduler();
                                    Close();
                                    Environment.Exit(0);

                                }
                            }
                            catch (Exception exhd)
                            {
                                Log.WriteErrorLog("Exception While enumerating task manager for find coreviewer [" + exhd.ToString() + "]");
                            }
                        }
                        else
                        {
                            try
                            {
                                string readautoupdatetime = INI.Read("AutoUpdateTriggerTime", "General Settings").Trim();
                                Log.WriteErrorLog("AutoUpdateTriggerTime: " + readautoupdatetime);
                                // In this branch a missing or empty trigger time is not accepted
                                // as a real trigger and exits without updating, in contrast to
                                // HelpDesk.
                                if (!string.IsNullOrEmpty(readautoupdatetime))
                                {
                                    double minutes = 0;

                                    try
                                    {
                                        DateTime currentTime = DateTime.Now;
                                        string formattedTime = currentTime.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                                        minutes = GetTimeDifference(formattedTime, readautoupdatetime);
                                        Log.WriteErrorLog("Minutes : " + minutes.ToString());
                                    }
                                    catch (Exception exms)
                                    {
                                        Log.WriteErrorLog("E @ AutoUpdate Trigger Check DateFormat Check : " + exms.ToString());
                                    }
                                    // The same 10-minute rule as the HelpDesk branch applies, and
                                    // a parse failure again leaves minutes at 0 so the update
                                    // continues.
                                    if (minutes > 10)
                                    {
                                        ResetScheduler();
                                        Close();
                                        Environment.Exit(0);
                                    }

                                }
                                else
                                {
                                    ResetScheduler();
                                    Close();
                                    Environment.Exit(0);
                                }
                            }
                            catch (Exception extt)
                            {
                                Log.WriteErrorLog("E @ AutoUpdate Trigger Check DateFormat Check 3 : " + extt.ToString());
                            }

                            // The session check applies only when ServiceType is 2 or 3 and
                            // ServiceStarted is 1. The InSession and InstantInSession values are
                            // compared without Trim, so only an exact "1" blocks the update.
                            string sServiceType = INI.Read("ServiceType", "General Settings").Trim();
                            if ((sServiceType == "2" || sServiceType == "3") && INI.Read("ServiceStarted", "General Settings").Trim() == "1")
                            {
                                if ((INI.Read("InSession", "General Settings") == "1") || (INI.Read("InstantInSession", "General Settings") == "1"))
                                {
                                    Log.WriteErrorLog("System Configured and it's in session, Skiping auto update");
                                    ResetScheduler();
                                    Close();
                                    Environment.Exit(0);
                                }
                            }
                            else
                            {
                                Log.WriteErrorLog("System not Configured, proceed for auto update");
                            }

                            try
                            {
                                // A running process with the mapped codec engine name blocks the
                                // update. An exception while listing processes is only logged and
                                // does not block it.
                                foreach (Process processes in Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.CodecEngine)))
                                {
                                    Log.WriteErrorLog("Viewer contains Insessions codec, Skiping auto update");

                                    ResetScheduler();
                                    Close();
                                    Environment.Exit(0);

                                }
                            }
                            catch (Exception exc)
                            {
                                Log.WriteErrorLog("Exception While enumerating task manager for find RPCCodecEngine [" + exc.ToString() + "]");
                            }
                            try
                            {
                                // The mapped core viewer process blocks the update in the same way
                                // as the codec engine.
                                foreach (Process processes in Process.GetProcessesByName(SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.CoreViewer)))
                                {
                                    Log.WriteErrorLog("Viewer contains Insessions, Skiping auto update");

                                    ResetScheduler();
                                    Close();
                                    Environment.Exit(0);

                                }
                            }

                            catch (Exception exceptionVar)
                            {
                                Log.WriteErrorLog("Exception While enumerating task manager for find coreviewer [" + exceptionVar.ToString() + "]");
                            }
                        }


                        // The version URL depends only on whether the product name is HelpDesk.
                        string sLatestVersionurl = GetVersionUrl(ProductInfo.SetupType, App.strProductname);

                        string sWebVersion = GetRPCVersion(sLatestVersionurl);

                        // One retry is made when the first fetch yields null or empty. If the
                        // retry is also empty, iResult stays -1.
                        if (string.IsNullOrEmpty(sWebVersion))
                        {
                            sLatestVersionurl = GetVersionUrl(ProductInfo.SetupType, App.strProductname);
                            sWebVersion = GetRPCVersion(sLatestVersionurl);
                        }

                        // ProductVersion is expected to carry a prefix before its first space, and
                        // only the rest is compared.
                        string sLocalVersion = INI.Read("ProductVersion", "General Settings");
                        Log.WriteErrorLog("WV: " + sWebVersion + ", LV: " + sLocalVersion);

                        string sLocalversionStrip = string.Empty;

                        if (!string.IsNullOrEmpty(sLocalVersion) && !string.IsNullOrEmpty(sWebVersion))
                        {
                            // For "Ver 7.6.50", iIndex is 3 and the stripped value is "7.6.50".
                            // With no space, IndexOf returns -1 and Substring(0) keeps the whole
                            // string.
                            int iIndex = sLocalVersion.IndexOf(' ');
                            sLocalversionStrip = sLocalVersion.Substring(iIndex + 1);

                            iResult = CompareVersionStrings(sWebVersion, sLocalversionStrip);
                        }

                        Log.WriteErrorLog("Version Check Result: " + iResult.ToString() + " W: " + sWebVersion + " L: " + sLocalversionStrip);
                    }
                    // Only 1 starts the update; 0 means up to date, and any other value, including
                    // the -1 left by an empty version, also exits.
                    if (iResult == 1)
                    {
                        Log.WriteErrorLog("Start AutoUpdate");
                        // UpdateRun is written as 1 before the update starts. button_Click
                        // receives a null sender and null args, so that handler must not depend on
                        // them.
                        INI.Write("UpdateRun", "1", "General Settings");
                        button_Click(null, null);
                    }
                    else if (iResult == 0)
                    {
                        // App.bShowMainWindow is cleared before exiting in both non-update
                        // outcomes.
                        App.bShowMainWindow = false;
                        Log.WriteErrorLog("Installed version upto date");
                        Close();
                        Environment.Exit(0);
                    }
                    else
                    {
                        Log.WriteErrorLog("You are using a Test build");
                        App.bShowMainWindow = false;
                        Close();
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // Not an update launch: only the show flag is cleared, and the method returns
                    // normally without closing.
                    App.bShowMainWindow = false;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception ends the process without updating. Unlike the guard
                // exits, it does not call ResetScheduler first.
                Log.WriteErrorLog("E @ AutoUpdate trigger Check [" + ex.ToString() + "]");
                Close();
                Environment.Exit(0);
            }
        }
        /// <summary>
        /// Picks the helpdesk version URL for the product name "HelpDesk" and the general one for
        /// any other name, including null.
        /// </summary>
        private string GetVersionUrl(SetupTypeEnum setupType, string productName)
        {
            if (productName == "HelpDesk")
                return SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.Helpdeskwinnew);
            else
                return SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.winnew);

        }

        /// <summary>
        /// Returns the minutes from sOldTime to sCurrentTime, positive when the old time is
        /// earlier; 10:00:00 to 10:15:30 on the same day gives 15.5. If all parsing fails the
        /// result is 0, which callers treat as a fresh trigger.
        /// </summary>
        private double GetTimeDifference(string sCurrentTime, string sOldTime)
        {
            double result = 0;
            try
            {
                // Both values must match dd-MM-yyyy HH:mm:ss exactly, so a single-digit day or a
                // missing seconds part throws and moves to the fallback.
                DateTime CurrDateTime = DateTime.ParseExact(sCurrentTime, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                DateTime oldDate = DateTime.ParseExact(sOldTime, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                Log.WriteErrorLog("Current : " + sCurrentTime + ", Last : " + sOldTime);
                result = (CurrDateTime - oldDate).TotalMinutes;
            }
            catch (Exception exp)
            {
                Log.WriteErrorLog("E @ GetTimeDifference : " + exp.ToString());
                try
                {
                    // The fallback parses sOldTime leniently under the current culture and
                    // measures against DateTime.Now, ignoring sCurrentTime.
                    DateTime oldDate = Convert.ToDateTime(sOldTime);
                    result = (DateTime.Now - oldDate).TotalMinutes;
                }
                catch (Exception exr)
                {
                    Log.WriteErrorLog("E @ GetTimeDifference 2 : " + exr.ToString());
                }
            }
            return result;
        }
        /// <summary>
        /// Removes the WAutoUpdateWatcher service and its exe only when the service is Running or
        /// Stopped. Paused and pending states are only logged, so the service remains after this
        /// call.
        /// </summary>
        private static void StopAndDeleteAutoUpdateWatcher()
        {
            try
            {
                // Creating the controller does not touch the service; the first Status read throws
                // if the service is not installed, which sends control to the catch.
                ServiceController sc = new ServiceController("WAutoUpdateWatcher");

                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        sc.Stop();
                        // A fixed two-second pause, not a status wait, separates Stop from
                        // deletion, so the service may still be stopping when it is deleted.
                        Thread.Sleep(2000);
                        DeleteAutoupdateServiceWatcher();
                        DeleteAutoupdateServiceExeAndDir();
                        break;
                    case ServiceControllerStatus.Stopped:
                        Log.WriteErrorLog("WAutoUpdateWatcher stopped state");
                        DeleteAutoupdateServiceWatcher();
                        DeleteAutoupdateServiceExeAndDir();
                        break;
                    case ServiceControllerStatus.Paused:
                        Log.WriteErrorLog("WAutoUpdateWatcher was Paused.");
                        break;
                    case ServiceControllerStatus.StopPending:
                        Log.WriteErrorLog("WAutoUpdateWatcher was StopPending.");
                        break;
                    case ServiceControllerStatus.StartPending:
                        Log.WriteErrorLog("WAutoUpdateWatcher was StartPending.");
                        break;
                    default:
                        Log.WriteErrorLog("WAutoUpdateWatcher was Status Changing.");
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("WAutoUpdateWatcher was not found on computer [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Picks the watcher's folder under the current user's local application data from RPCType,
        /// which must be "hybrid", "host" or "viewer". Any other value leaves both paths empty,
        /// File.Exists returns false for an empty path, and nothing is deleted.
        /// </summary>
        private static void DeleteAutoupdateServiceExeAndDir()
        {
            IniFile INI = new IniFile("RPCSettings.ini");
            string sRPCType = INI.Read("RPCType", "General Settings");
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string exeLocation = string.Empty;
            string filePath = string.Empty;
            if (sRPCType == "hybrid")
            {
                exeLocation = folderPath + "\\RemotePC\\AutoUpdateWatcher.exe";
                filePath = folderPath + "\\RemotePC\\";
            }

            else if (sRPCType == "host")
            {
                exeLocation = folderPath + "\\RemotePCHost\\AutoUpdateWatcher.exe";
                filePath = folderPath + "\\RemotePCHost\\";
            }

            else if (sRPCType == "viewer")
            {
                exeLocation = folderPath + "\\RemotePCViewer\\AutoUpdateWatcher.exe";
                filePath = folderPath + "\\RemotePCViewer\\";
            }

            try
            {
                // The folder is removed only after its exe is deleted. Directory.Delete without
                // recursion throws if anything else remains, and that exception is caught and
                // logged after the exe is already gone.
                if (File.Exists(exeLocation))
                {
                    File.Delete(exeLocation);

                    if (Directory.Exists(filePath))
                        Directory.Delete(filePath);

                    Log.WriteErrorLog("WAutoUpdateWatcher service stopped and deleted.");
                }
            }
            catch (Exception e)
            {
                Log.WriteErrorLog("E @ while deleting exe and directory [" + e.ToString() + "]");
            }
        }
        private static void DeleteAutoupdateServiceWatcher()
        {
            try
            {
                // sc delete runs through a hidden cmd.exe and is not waited on, so the
                // registration may still exist when this returns.
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe", "/c sc delete \"WAutoUpdateWatcher\"");
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = true;
                Process p = new Process { StartInfo = startInfo };
                p.Start();
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ DeleteAutoupdateServiceWatcher [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Reports the runtime as installed when a fixed GUID subkey exists under the 32-bit view
        /// of the EdgeUpdate Clients key in HKLM. A missing Clients key or any registry exception
        /// yields false, which makes callers download and install.
        /// </summary>
        bool IsMicrosoftEdgeWebview2SetupInstalled()
        {
            bool isWebview2Installed = false;
            try
            {
                string guid = "{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
                string registryPath = @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients";
                // OpenSubKey returns null rather than throwing when the key is absent, which the
                // null check turns into a false result.
                using (var key = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    if (key != null)
                    {
                        // Get the list of subkeys
                        string[] subKeys = key.GetSubKeyNames();

                        // Check if the specific GUID exists in the subkeys
                        if (subKeys.Contains(guid))
                        {
                            isWebview2Installed = true;
                        }
                        else
                        {
                            isWebview2Installed = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ IsMicrosoftEdgeWebview2SetupInstalled [" + ex.ToString() + "]");
            }

            return isWebview2Installed;
        }
        /// <summary>
        /// Prepares dataPath\WebView, removes any previous setup exe and starts an asynchronous
        /// download; the follow-up work runs in WebClientWebView_DownloadFileCompleted.
        /// WebViewExeName is the shared field InstallWebView2Setup later uses to find the file, so
        /// it is set before the download begins.
        /// </summary>
        public void DownloadAndInstallMicrosoftEdgeWebview2Setup()
        {
            // SecurityProtocol is process-wide, so forcing TLS 1.2 here also applies to every
            // later ServicePointManager-based request in this process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            bool isFileLocked = false;
            try
            {
                // When the folder has to be created there is no old exe, so isFileLocked stays
                // false and the plain file name is used.
                if (!Directory.Exists(App.dataPath + "\\WebView\\"))
                {
                    Directory.CreateDirectory(App.dataPath + "\\WebView\\");
                }
                else
                {
                    if (File.Exists(App.dataPath + "\\WebView\\MicrosoftEdgeWebview2Setup.exe"))
                    {
                        try
                        {
                            File.Delete(App.dataPath + "\\WebView\\MicrosoftEdgeWebview2Setup.exe");
                        }
                        catch (Exception ex)
                        {
                            // A delete failure does not stop the download; it only switches to a
                            // new file name so the old file is left in place.
                            isFileLocked = true;
                            Log.WriteErrorLog(" Exception While Deleteing existing MicrosoftEdgeWebview2Setup exe [" + ex.ToString() + "]");
                        }
                    }
                }

                if (!isFileLocked)
                {
                    WebViewExeName = "MicrosoftEdgeWebview2Setup.exe";
                }
                else
                {
                    // A four-character random suffix gives the new download a name distinct from
                    // the file that could not be deleted.
                    string exebit = RandomString(4);
                    WebViewExeName = "MicrosoftEdgeWebview2Setup" + exebit + ".exe";
                }
                WebClient webClient = new WebClient();
                Uri urlName = new Uri(SetupProductTypeMapping.GetInstance.GetWebUrl(WebUrlEnum.MicrosoftEdgeWebview2Setupexe));
                webClient.DownloadProgressChanged += WebClientWebViewDownloadProgressChanged;
                webClient.DownloadFileCompleted += WebClientWebView_DownloadFileCompleted;
                // The web client is disposed in the completion handler, not here, because the
                // download is still running when this method returns.
                webClient.DownloadFileAsync(urlName, App.dataPath + "\\WebView\\" + WebViewExeName);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ downalod Webview2setup: " + ex.ToString());
            }
        }
        private void WebClientWebViewDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                string progressPercentage = e.ProgressPercentage.ToString() + "%";
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ WebClientWebViewDownloadProgressChanged Webview2setup: [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// On a download error the client is disposed and the Global\WebViewe2SetupInstalled
        /// manual-reset event is opened or created and set, releasing anything waiting on it; the
        /// install step is then skipped. On success the handlers are detached and the client
        /// disposed before the install is queued.
        /// </summary>
        private void WebClientWebView_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.WriteErrorLog("WebView2Setup Download Error " + e.Error.ToString());
                (sender as WebClient)?.Dispose();
                EventWaitHandle eveSoftwareUpdate = new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\WebViewe2SetupInstalled");
                eveSoftwareUpdate.Set();
                return;
            }

            if (sender is WebClient)
            {
                (sender as WebClient).DownloadProgressChanged -= WebClientWebViewDownloadProgressChanged;
                (sender as WebClient).DownloadFileCompleted -= WebClientWebView_DownloadFileCompleted;
                (sender as WebClient).Dispose();
            }
            // The install polls for up to about 28 seconds, so it runs off the window thread.
            ThreadPool.QueueUserWorkItem(state => InstallWebView2Setup());
        }
        /// <summary>
        /// Runs on a pool thread. It rereads the data path from Path.INI, launches the downloaded
        /// setup with /silent /install, waits five seconds and checks the registry. It repeats
        /// until the runtime is installed or four attempts have run, with i going from 0 to 3. Each
        /// attempt starts a new setup process without waiting for the one before.
        /// </summary>
        void InstallWebView2Setup()
        {
            try
            {
                for (int i = 0; i <= 3; i++)
                {
                    Log.WriteErrorLog("start InstallWebView2Setup");
                    var IniPath = new IniFile("Path.INI");
                    // App.dataPath is overwritten from Path.INI on each pass. The file path below
                    // appends "WebView\" directly, so the stored path must end with a backslash
                    // for the file to be found.
                    App.dataPath = IniPath.Read("path", "Path");
                    Log.WriteErrorLog(App.dataPath + "WebView\\" + WebViewExeName);

                    if (File.Exists(App.dataPath + "WebView\\" + WebViewExeName))
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.FileName = App.dataPath + "WebView\\" + WebViewExeName;
                        startInfo.Arguments = "/silent /install";//Microsoft edgewebview installation arguments
                        Process.Start(startInfo);
                    }
                    else
                    {
                        Log.WriteErrorLog(" Download error in - InstallWebView2Setup");
                    }

                    // The registry check follows a fixed five-second wait rather than the setup's
                    // exit, so a slow install can still be reported as failed on this pass.
                    Thread.Sleep(5000);
                    if (IsMicrosoftEdgeWebview2SetupInstalled())
                    {
                        break;
                    }
                    else
                    {
                        // i reaches 3 on the fourth failed check, and that pass logs the failure
                        // and stops instead of pausing again.
                        if (i >= 3)
                        {
                            Log.WriteErrorLog("WebView2Setup Installation failed");
                            break;
                        }
                        else
                        {
                            Thread.Sleep(2000);
                            continue;
                        }
                    }

                }
                // Close must run on the window's thread, so it is marshalled through
                // Dispatcher.Invoke, both after the loop and in the catch.
                Dispatcher.Invoke(new Action(Close));
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception in - InstallWebView2Setup" + ex.ToString());
                Dispatcher.Invoke(new Action(Close));
            }
        }
        /// <summary>
        /// Scans every process for the given id and kills the first match, doing nothing when no
        /// process has that id. Any exception from listing or killing is logged and swallowed, so
        /// callers cannot tell whether the kill happened.
        /// </summary>
        public static void KillProcess(int pid)
        {
            try
            {
                Process[] proc = Process.GetProcesses();
                foreach (Process p in proc)
                {
                    if (p.Id == pid)
                    {
                        p.Kill();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                Log.WriteErrorLog("[" + "Exception" + "]" + DateTime.Now.ToString() +
                      "[" + "KillProcess" + " " + "-" + " " + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Launches RPDUILaunch.exe from this assembly's folder with the argument "24" and does not
        /// wait for it. If that exe is absent, nothing happens. RPCType is read only for the log
        /// line.
        /// </summary>
        public void ResetScheduler()
        {
            try
            {
                IniFile INI = new IniFile("RPCSettings.ini");
                string sRPCType = INI.Read("RPCType", "General Settings");


                Log.WriteErrorLog("launching RDP to Reset Scheduler + RPCType [" + sRPCType + "]");
                string productDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\RPDUILaunch.exe";
                Log.WriteErrorLog(productDir);
                if (File.Exists(productDir))
                {
                    Process p = new Process();
                    p.StartInfo = new ProcessStartInfo(productDir, "24");
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception at ResetScheduler [" + ex.ToString() + "]");
            }


        }
        /// <summary>
        /// Removes four MSI products by product code, one after another, each call blocking until
        /// its msiexec exits. UninstallRPCMSI catches its own exceptions, so one failed product
        /// does not stop the rest.
        /// </summary>
        public void UninstallMSIWrapper()
        {
            try
            {

                UninstallRPCMSI("{90515785-8089-4070-975A-15F0252A9BB5}");
                UninstallRPCMSI("{99826982-7148-412E-8CFA-D5F14F1A26C4}");
                UninstallRPCMSI("{68155655-B909-4294-8A9B-D60E2CF5362F}");
                UninstallRPCMSI("{609B0019-4E60-4701-B998-BFA115415694}");



            }
            catch (Exception ex)
            {

                Log.WriteErrorLog(DateTime.Now.ToString() + "Exception While uninstalling RPCMSI [" + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// Runs msiexec /x with /quiet for one product code and waits for it to exit. It returns
        /// true once msiexec has exited, whatever exit code it set; false means only that starting
        /// or waiting threw.
        /// </summary>
        public static bool UninstallRPCMSI(string ProductID)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "msiexec.exe";
                p.StartInfo.Arguments = "/x " + ProductID + " /quiet";
                Log.WriteErrorLog(p.StartInfo.Arguments);
                p.Start();
                p.WaitForInputIdle();
                p.WaitForExit();
                p.Close();
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Exception while uninstalling msi setup " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Looks for the performance uninstaller at both the full-install and the viewer paths
        /// under Program Files (x86) and silently runs each one that exists with /S, without
        /// waiting. Both can run in the same call, reusing one ProcessStartInfo.
        /// </summary>
        void UninstallCodecViewer()
        {
            try
            {
                Log.WriteErrorLog("CodecViewer uninstallation started");

                ProcessStartInfo psInfo = new ProcessStartInfo();

                string strProgramFilesx86 = string.Empty;
                strProgramFilesx86 = ProgramFilesx86();

                IniFile INI = new IniFile("RPCSettings.ini");

                string uninstallerFilePathFullPath = strProgramFilesx86 + "\\RemotePC\\RemotePCPerformance\\uninst.exe";
                string uninstallerFilePathHostPath = strProgramFilesx86 + "\\RemotePC Viewer\\RemotePCPerformance\\uninst.exe";

                try
                {
                    if (File.Exists(uninstallerFilePathFullPath))
                    {
                        Log.WriteErrorLog("CodecViewer UninstallerFullPath [" + uninstallerFilePathFullPath + "]");
                        psInfo.FileName = uninstallerFilePathFullPath;
                        psInfo.Arguments = " /S";
                        Log.WriteErrorLog("CodecViewer uninstalled");
                        // CodecViewerVersion is cleared and "uninstalled" is logged before the
                        // uninstaller is even started, so both record intent rather than a
                        // finished uninstall.
                        INI.Write("CodecViewerVersion", "", "Codec");
                        Process.Start(psInfo);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Uninstall full codec [" + ex.ToString() + "]");
                }
                try
                {
                    if (File.Exists(uninstallerFilePathHostPath))
                    {
                        Log.WriteErrorLog("CodecViewer UninstallerHostPath [" + uninstallerFilePathHostPath + "]");
                        psInfo.FileName = uninstallerFilePathHostPath;
                        psInfo.Arguments = " /S";
                        Log.WriteErrorLog("Codec uninstalled");
                        INI.Write("CodecViewerVersion", "", "Codec");
                        Process.Start(psInfo);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Uninstall host codec [" + ex.ToString() + "]");
                }

                Log.WriteErrorLog("CodecViewer uninstallation done");
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ UninstallCodec [" + ex.ToString() + "]");
            }
        }
        /// <summary>
        /// Runs only one uninstaller, chosen from RPCType: "host" selects the host-folder path, and
        /// any other value, including empty, selects the full-install path. If the chosen file is
        /// missing, nothing runs and CodecVersion is left unchanged.
        /// </summary>
        void UninstallCodec()
        {
            try
            {
                ProcessStartInfo psInfo = new ProcessStartInfo();

                string sUninstallerFilePath = string.Empty;
                string codecuninstallPath = string.Empty;

                string strProgramFilesx86 = string.Empty;
                strProgramFilesx86 = ProgramFilesx86();

                IniFile INI = new IniFile("RPCSettings.ini");
                string sRPCType = INI.Read("RPCType", "General Settings");

                string uninstallerFilePathFullPath = strProgramFilesx86 + "\\RemotePC\\RemotePCPerformance\\uninst.exe";
                string uninstallerFilePathHostPath = strProgramFilesx86 + "\\RemotePC Host\\RemotePCPerformance\\uninst.exe";

                if (sRPCType == "host")
                {
                    codecuninstallPath = uninstallerFilePathHostPath;
                }
                else
                {
                    codecuninstallPath = uninstallerFilePathFullPath;
                }

                try
                {
                    if (File.Exists(codecuninstallPath))
                    {
                        Log.WriteErrorLog("Codec UninstallerFullPath [" + codecuninstallPath + "]");
                        psInfo.FileName = codecuninstallPath;
                        psInfo.Arguments = " /S";
                        Log.WriteErrorLog("Codec uninstalled");
                        // CodecVersion is cleared before Process.Start, and the start is not
                        // awaited, so the ini changes even if the uninstaller later fails.
                        INI.Write("CodecVersion", "", "Codec");
                        Process.Start(psInfo);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("Exception @ Uninstall full codec [" + ex.ToString() + "]");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ UninstallCodec [" + ex.ToString() + "]");
            }
        }


        /// <summary>
        /// Checking service is running or not if not start it, if service not exit create new service and start it
        /// </summary>
        public void CheckRPCServiceStatus()
        {
            try
            {
                // Status throws when no service with this name is installed. That exception sends
                // control to the catch that creates and starts the service, and any other failure
                // here takes the same path.
                var serviceController = new ServiceController(SetupProductTypeMapping.GetInstance.GetServiceName(ServiceNameEnum.RPC));
                ServiceControllerStatus serviceStatus = serviceController.Status;

                switch (serviceStatus)
                {
                    case ServiceControllerStatus.Stopped:
                        Log.WriteErrorLog("Service Monitor launched");
                        Log.WriteErrorLog("RPCService was stopped, so starting.");
                        IniFile INI = new IniFile("RPCSettings.ini");
                        // A stopped service is started again only when ServiceType is 2 or 3 and
                        // ServiceStarted is 1; otherwise it stays stopped. A running service needs
                        // nothing, and paused or pending states are only logged.
                        if ((INI.Read("ServiceType", "General Settings").Trim() == "2") || (INI.Read("ServiceType", "General Settings").Trim() == "3"))
                        {
                            if (INI.Read("ServiceStarted", "General Settings").Trim() == "1")
                            {
                                StartService();
                            }
                        }

                        break;
                    case ServiceControllerStatus.Paused:
                        Log.WriteErrorLog("RPCService was Paused.");
                        break;
                    case ServiceControllerStatus.StopPending:
                        Log.WriteErrorLog("RPCService was StopPending.");
                        break;
                    case ServiceControllerStatus.StartPending:
                        Log.WriteErrorLog("RPCService was StartPending.");
                        break;
                    case ServiceControllerStatus.Running:
                        break;
                    default:
                        Log.WriteErrorLog("RPCService was Status Changing.");
                        break;

                }
            }
            catch (Exception)
            {
                Log.WriteErrorLog("RPCService was not found on computer,So creating Service.");
                // After creation it waits a fixed five seconds before StartService, whether or not
                // CreateRPCService actually registered anything.
                CreateRPCService();
                System.Threading.Thread.Sleep(5000);
                StartService();
            }
        }

        /// <summary>
        /// Stops the named service only if it is Running, then starts it, waiting up to 30 seconds
        /// for each state. It reports through Console, not the log. A wait that times out throws,
        /// and so does Start on a service that is not stopped; the catch reports both, and the
        /// finally disposes the controller in every case.
        /// </summary>
        public void RestartService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);

            try
            {
                // Stop the service if it's running
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    Console.WriteLine("Stopping service...");
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }

                // Start the service
                Console.WriteLine("Starting service...");
                sc.Start();
                sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));

                Console.WriteLine("Service restarted successfully.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            finally
            {
                sc.Dispose(); // Release the resources associated with the ServiceController object
            }
        }
        /// <summary>
        /// Registers the service exe from the application base directory as an auto-start service
        /// with sc create. Afterwards it kills every pid in ProcessIDList and clears the list. If
        /// the exe is missing, nothing is created, yet the caller still waits and calls
        /// StartService.
        /// </summary>
        private void CreateRPCService()
        {
            try
            {
                string servicePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SetupProductTypeMapping.GetInstance.GetExeName(ExeNameEnum.Service) + ".exe");
                string serviceName = SetupProductTypeMapping.GetInstance.GetServiceName(ServiceNameEnum.RPC);

                if (File.Exists(servicePath))
                {
                    // sc requires the space after "start=" and "binpath="; the quotes keep a path
                    // containing spaces as one value.
                    string command = $"sc create {serviceName} start= auto binpath= \"{servicePath}\"";
                    Log.WriteErrorLog(command);
                    ExecuteCommand(command);
                    // Kill the process based on its PID
                    if (ProcessIDList != null && ProcessIDList.Count > 0)
                    {
                        foreach (int pid in ProcessIDList)
                        {
                            KillProcess(pid);
                        }
                        ProcessIDList.Clear();
                    }
                }
                else
                {
                    Log.WriteErrorLog("Service exe not exists, so create service exists");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog($"Exception in CreateRPCService: [{ex}]");
            }
        }
    }
}
