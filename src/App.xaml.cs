/*
 * Starts the downloader. At WPF startup it works out the product and setup type from the name of
 * the executable's folder, then picks the data folder from a packaged-app location or from
 * Path.INI. A single command-line argument is mapped to one static mode flag and one log file
 * name. A global mutex whose name comes from those flags then limits each mode to one instance, so
 * the argument switch must run before GetMutexName. GetOSName turns the OS version and the
 * GetVersionEx product type into a name, which gates the vcredist2008 mode. Log appends
 * timestamped lines under App.dataPath, trims large files and swallows every write error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Web.Script.Serialization;

namespace RPCDownloader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

         /// <summary>
         /// Values of OSVERSIONINFOEX.wProductType. GetOSName compares wProductType with the server
         /// and domain controller values to tell server editions from desktop ones, and any other
         /// value falls to the desktop name.
         /// </summary>
         private const int VER_NT_WORKSTATION = 1;
        private const int VER_NT_DOMAIN_CONTROLLER = 2;
        private const int VER_NT_SERVER = 3;
        /// <summary>
        /// Single-bit flags for OSVERSIONINFOEX.wSuiteMask, so one mask can carry several of them
        /// at once.
        /// </summary>
        private const int VER_SUITE_SMALLBUSINESS = 1;
        private const int VER_SUITE_ENTERPRISE = 2;
        private const int VER_SUITE_TERMINAL = 16;
        private const int VER_SUITE_DATACENTER = 128;
        private const int VER_SUITE_SINGLEUSERTS = 256;
        private const int VER_SUITE_PERSONAL = 512;
        private const int VER_SUITE_BLADE = 1024;

        /// <summary>
        /// Fills the struct in place from the OS. GetOSName ignores the bool result: if the call
        /// fails, the fields keep their zero defaults, wProductType 0 matches neither server value,
        /// and the desktop name is chosen.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        /// <summary>
        /// Managed mirror of the Win32 OSVERSIONINFOEX, passed by reference and filled in place.
        /// Its field order and sizes must match the native layout, and szCSDVersion is marshalled
        /// as a fixed 128-character inline buffer.
        /// </summary>
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>
        /// Returns a Windows display name, or "UNKNOWN" when no case matches the platform and
        /// version pair. Platform, major and minor come from Environment.OSVersion, while the
        /// GetVersionEx data is used only for wProductType, to split server from workstation on the
        /// same version number. Every 6.1 system, server or desktop, returns "Win7Family", because
        /// that assignment comes after the product-type branch. The vcredist2008 mode in
        /// Application_Startup compares against exactly that string.
        /// </summary>
        public static string GetOSName()
        {
            OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();

            OperatingSystem os = Environment.OSVersion;
            // Must be set before the call, because the API reads this size to know which struct
            // layout it is filling.
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            try
            {
                // A failure here, such as the import not resolving, is only logged. The struct
                // keeps its zeroed fields and the version switch below still runs.
                GetVersionEx(ref osVersionInfo);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Cannot distinguish between server and workstation");
            }

            // Stays as the result for any platform or version without a case, for example NT major
            // 7 or a non-Windows PlatformID.
            string result = "UNKNOWN";
            switch (os.Platform)
            {
                // The 9x line is told apart by minor version alone (0, 10, 90). Any other minor
                // value leaves "UNKNOWN".
                case PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            result = "Windows 95";
                            break;
                        case 10:
                            if (os.Version.Revision.ToString() == "2222A")
                                result = "Windows 98 Second Edition";
                            else
                                result = "Windows 98";
                            break;
                        case 90:
                            result = "Windows Me";
                            break;
                    }
                    break;
                // On the NT line the major version picks the family, and from 5.2 on wProductType
                // splits server from desktop. Example: 6.3 with wProductType 3 gives "Windows
                // Server 2012 R2", while 6.4 matches no minor branch and stays "UNKNOWN".
                case PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3:
                            result = "Windows NT 3.51";
                            break;
                        case 4:
                            result = "Windows NT 4.0";
                            break;
                        case 5:
                            // Minor values above 2 under major 5 match none of these branches and
                            // keep "UNKNOWN".
                            if (os.Version.Minor == 0)
                                result = "Windows 2000";
                            else if (os.Version.Minor == 1)
                                result = "Windows XP";
                            else if (os.Version.Minor == 2)
                            {
                                try
                                {
                                    if (osVersionInfo.wProductType == VER_NT_SERVER)
                                        result = "Windows Server 2003 (or 2003 R2)";

                                    else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                        result = "Windows Server 2003 (or 2003 R2) (DC)";
                                    else
                                        result = "Windows XP";
                                }
                                catch (Exception ex)
                                {
                                    result = "Windows XP";
                                }
                            }
                            break;
                        case 6:
                            if (os.Version.Minor == 0)
                            {
                                try
                                {
                                    if (osVersionInfo.wProductType == VER_NT_SERVER)
                                        result = "Windows Server 2008";

                                    else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                        result = "Windows Server 2008 (DC)";
                                    else
                                        result = "Windows Vista";

                                }
                                catch (Exception ex)
                                {
                                    result = "Windows Vista";
                                }
                            }
                            else if (os.Version.Minor == 1)
                            {
                                try
                                {
                                    if (osVersionInfo.wProductType == VER_NT_SERVER)
                                        result = "Windows Server 2008 R2";

                                    else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                        result = "Windows Server 2008 R2 (DC)";
                                    else
                                        result = "Windows 7";


                                }
                                catch (Exception ex)
                                {
                                    result = "Windows 7";
                                }
                                // Overwrites whichever name the branch above chose, so every 6.1
                                // system reports "Win7Family". The vcredist2008 startup check
                                // depends on this exact string.
                                result = "Win7Family";
                            }
                            else if (os.Version.Minor == 2)
                            {
                                try
                                {
                                    if (osVersionInfo.wProductType == VER_NT_SERVER)
                                        result = "Windows Server 2012";

                                    else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                        result = "Windows Server 2012 (DC)";
                                    else
                                        result = "Windows 8";
                                }
                                catch (Exception ex)
                                {
                                    result = "Windows 8";
                                }
                            }
                            else if (os.Version.Minor == 3)
                            {
                                try
                                {
                                    if (osVersionInfo.wProductType == VER_NT_SERVER)
                                    {
                                        result = "Windows Server 2012 R2";
                                    }
                                    else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                    {
                                        result = "Windows Server 2012 R2 (DC)";
                                    }
                                    else
                                    {
                                        result = "Windows 8.1";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    result = "Windows 8.1";
                                }
                            }

                            break;
                        // Major 10 is matched without looking at minor or build. Every 10.x
                        // desktop therefore reads "Windows 10", and every 10.x server reads
                        // "Windows Server 2016".
                        case 10:
                            try
                            {
                                if (osVersionInfo.wProductType == VER_NT_SERVER)
                                {
                                    result = "Windows Server 2016";
                                }
                                else if (osVersionInfo.wProductType == VER_NT_DOMAIN_CONTROLLER)
                                {
                                    result = "Windows Server 2016 (DC)";
                                }
                                else
                                {
                                    result = "Windows 10";
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.WriteErrorLog("exception differentiating server from workstation: " + ex.Message);
                                result = "Windows 10";
                            }
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Derives product and setup type from the folder that holds the executable, stores both in
        /// ProductInfo, and returns a display name. Matching is case-insensitive and uses only the
        /// last folder segment. Example: an executable in "...\RemotePC Viewer\" gives "remotepc
        /// viewer", so SetupType is ViewerOnly, ProductType is RemotePC, and the return is
        /// "RemotePC Viewer". Any other folder name falls to the full-suite RemotePC default.
        /// Application_Startup discards the return value and relies on the ProductInfo values,
        /// which the legacy Path.INI block and GetMutexName read later.
        /// </summary>
        public static string PopulateProductInfo()
        {
            string executablePath = Assembly.GetExecutingAssembly().Location;
            // GetDirectoryName strips the file name and GetFileName keeps the last folder name.
            // For an executable at a drive root GetDirectoryName yields null, and the ?. below
            // sends that to the default case.
            string parentFolder = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(executablePath));

            // These run before Application_Startup assigns dataPath. They therefore go to the
            // default Logname, resolved against the current directory.
            Log.WriteErrorLog("Executable Path: " + executablePath);
            Log.WriteErrorLog("Parent Folder: " + parentFolder);
            switch (parentFolder?.ToLowerInvariant())
            {
                case "remotepc":
                    ProductInfo.SetupType = SetupTypeEnum.FullSuite;
                    ProductInfo.ProductType = ProductTypeEnum.RemotePC;
                    return "RemotePC";

                case "remotepc viewer":
                    ProductInfo.SetupType = SetupTypeEnum.ViewerOnly;
                    ProductInfo.ProductType = ProductTypeEnum.RemotePC;
                    return "RemotePC Viewer";

                case "remotepc host":
                    ProductInfo.SetupType = SetupTypeEnum.Host;
                    ProductInfo.ProductType = ProductTypeEnum.RemotePC;
                    return "RemotePC Host";

                case "mirror remote access":
                    ProductInfo.SetupType = SetupTypeEnum.Host;
                    ProductInfo.ProductType = ProductTypeEnum.Mirror;
                    return "Mirror Remote Access";

                case "remotedesktop client":
                    ProductInfo.SetupType = SetupTypeEnum.FullSuite;
                    ProductInfo.ProductType = ProductTypeEnum.RemoteDesktop;
                    return "RemoteDesktop";

                case "remotedesktop viewer":
                    ProductInfo.SetupType = SetupTypeEnum.ViewerOnly;
                    ProductInfo.ProductType = ProductTypeEnum.RemoteDesktop;
                    return "RemoteDesktop Viewer";

                case "remotedesktop host":
                    ProductInfo.SetupType = SetupTypeEnum.Host;
                    ProductInfo.ProductType = ProductTypeEnum.RemoteDesktop;
                    return "RemoteDesktop Host";

                default:
                    ProductInfo.SetupType = SetupTypeEnum.FullSuite;
                    ProductInfo.ProductType = ProductTypeEnum.RemotePC;
                    return "RemotePC";
            }
        }
        /// <summary>
        /// Opened on Path.INI first to read the data folder, then replaced with RPCSettings.ini
        /// before the vcredist2008 and culture reads, which depend on that order.
        /// </summary>
        private IniFile ini = new IniFile("Path.INI");
        /// <summary>
        /// Folder for the log files, empty until Application_Startup sets it. The string overload
        /// of Log joins it to Logname with no separator, while the packaged-app values assigned at
        /// startup end in a backslash.
        /// </summary>
        public static string dataPath = string.Empty;
        /// <summary>
        /// Mode flags. The single command-line argument sets at most one of them, and most modes
        /// also clear bShowMainWindow. GetMutexName reads them in a fixed order to choose the
        /// mutex.
        /// </summary>
        public static bool bShowMainWindow = true;
        public static string RemotePCType = string.Empty;
        public static string strProductname = string.Empty;
        public static bool bCommandline = false;
        public static bool bDontShowUI = false;
        public static bool bVcredist = false;
        public static bool bPrinterVcredist = false;
        public static bool bVcredist2008 = false;
        public static bool b360 = false;
        public static bool bServicehealthCheck = false;
        public static bool bSuiteLaunch = false;
        public static bool bViewerUILaunch = false;
        public static bool bCodec = false;
        public static bool bCodecAutoupdate = false;
        public static bool bCodecViewerAutoupdate = false;
        public static bool bCodecViewerDownload = false;
        public static bool bSS = false;
        public static bool bCodecUninstall = false;
        public static bool b360Uninstall = false;
        public static bool bCVUninstall = false;
        public static bool bBriveDorUninstall = false;
        public static bool bCHUninstall = false;
        public static bool bMSIUninstall = false;
        public static bool bServiceMonitor = false;
        public static bool bPdfdll = false;
        public static bool bWebView = false;
        public static bool bAutoupdatefromWebMsgTo = false;
        public static bool bAutoServiceStop = false;
        public static bool b32Viewerzip = false;
        public static bool StoreAppViewerzip = false;
        public static bool bhdViewer = false;
        public static bool bPerformanceViewerzip = false;
        public static bool bhdViewerAutoUpdate = false;
        public static bool btrayRefresh = false;
        public static bool bFFmpeg = false;
        public static string CodecWebversion = string.Empty;
        public static string CodecViewerWebversion = string.Empty;
        public static string CodecViewerUninstall = string.Empty;

        /// <summary>
        /// Log file name for this run. Each mode switches it so modes write separate logs, but
        /// lines logged before the switch go to this default name.
        /// </summary>
        public static string Logname = "RPCDownloaderLogFile.txt";

        /// <summary>
        /// Refreshes culture data, resolves product info and the data folder, and parses the mode
        /// argument. It then takes the mode's mutex, applies the configured UI culture, and keeps a
        /// copy of Path.INI in a legacy folder. Finally it builds the main window only if this
        /// process created the mutex. Argument parsing has to come before GetMutexName, because the
        /// mutex name is derived from the flags it sets.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // ClearCachedData drops cached regional settings so the culture objects reflect the
            // current system settings. They are then assigned to the UI thread, and later log
            // timestamps use that culture.
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            System.Globalization.CultureInfo.CurrentUICulture.ClearCachedData();
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;

            long CommandLineArgsCount = e.Args.Length;
            PopulateProductInfo();
            // Runs before the legacy block below, which calls GetFolderFileName on the same
            // singleton.
            SetupProductTypeMapping.GetInstance.Initializemappings();
            PredefinedGlobalEvents.ReadGlobalEventPrefix();

            string strFilename = Assembly.GetExecutingAssembly().Location;
            // Folder of the executable including its trailing backslash, e.g.
            // "C:\Apps\RemotePC\x.exe" gives "C:\Apps\RemotePC\". Later code appends "legacy" and
            // "Path.INI" straight onto it. If there is no backslash, the index -1 plus 1 gives an
            // empty string.
            string ApplicationPath = strFilename.Substring(0, strFilename.LastIndexOf("\\") + 1);
            // A path under WindowsApps means a packaged install whose data lives under
            // LocalApplicationData\Packages. The second package folder is used when the first does
            // not exist, and that second folder is not checked in turn. Other installs read the
            // data folder from Path.INI.
            if (ApplicationPath.Contains("WindowsApps"))
            {
                dataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Packages\\SelmeRiaCorp.RemotePC_2387a1vc3cyww\\";

                if (!Directory.Exists(dataPath))
                    dataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Packages\\SelmeRiaCorp.RemotePC_dv814fccbkvne\\";
            }
            else
                dataPath = ini.Read("path", "Path");

            // From here on, ini points at RPCSettings.ini, and both the vcredist2008 check and the
            // culture setting read it.
            ini = new IniFile("RPCSettings.ini");
            // This line goes to the default log file, because Logname is only switched below.
            if (CommandLineArgsCount > 0)
                Log.WriteErrorLog(" Ini dataPath [" + dataPath + "][e.Args -" + e.Args[0] + "]");
            // Only exactly one argument selects a mode. With none, or two or more, every flag
            // stays false, the default or HelpDesk mutex is used and the main window is shown.
            if (CommandLineArgsCount == 1)
            {
                // The argument is trimmed and lowercased, so " Codec " and "CODEC" both select
                // codec mode. Some modes expect a leading slash and others do not, and an
                // unmatched argument leaves the defaults.
                switch (e.Args[0].Trim().ToLowerInvariant())
                {
                    // Scheduler mode keeps the main window shown. GetMutexName gives it a
                    // scheduler mutex chosen by SetupType.
                    case "/scheduler":
                        Logname = "Scheduler.txt";
                        bCommandline = true;
                        break;

                    // This mode also keeps bShowMainWindow true.
                    case "/hdvautoupdate":
                        Logname = "hdViewer.txt";
                        bhdViewerAutoUpdate = true;
                        break;

                    case "stopautoservice":
                        Logname = "Stopautoservice.txt";
                        bAutoServiceStop = true;
                        bShowMainWindow = false;
                        break;

                    case "vcredist":
                        Logname = "Vcredist.txt";
                        bVcredist = true;
                        bShowMainWindow = false;
                        break;

                    case "printervcredist":
                        Logname = "printervcredist.txt";
                        bPrinterVcredist = true;
                        bShowMainWindow = false;
                        break;

                    case "360":
                        Logname = "360.txt";
                        b360 = true;
                        bShowMainWindow = false;
                        break;

                    // bDontShowUI has no branch in GetMutexName, so this mode shares the default
                    // mutex name with a plain launch.
                    case "uilaunch":
                        Logname = "UILaunch.txt";
                        bDontShowUI = true;
                        bShowMainWindow = false;
                        break;

                    case "suitelaunch":
                        Logname = "suitelaunch.txt";
                        bSuiteLaunch = true;
                        bShowMainWindow = false;
                        break;

                    case "vieweruilaunch":
                        Logname = "vieweruilaunch.txt";
                        bViewerUILaunch = true;
                        bShowMainWindow = false;
                        break;

                    case "codec":
                        Logname = "codecDownload.txt";
                        bCodec = true;
                        bShowMainWindow = false;
                        break;

                    case "codecautoupdate":
                        Logname = "codecAutoupdate.txt";
                        bCodecAutoupdate = true;
                        bShowMainWindow = false;
                        break;

                    case "codecviewerautoupdate":
                        Logname = "codecViewerAutoupdate.txt";
                        bCodecViewerAutoupdate = true;
                        bShowMainWindow = false;
                        break;

                    case "codecviewerdownload":
                        Logname = "codecViewerDownload.txt";
                        bCodecViewerDownload = true;
                        bShowMainWindow = false;
                        break;

                    case "/servicehealth":
                        Logname = "Servicehealth.txt";
                        bServicehealthCheck = true;
                        bShowMainWindow = false;
                        break;

                    case "servicestatus":
                        Logname = "servicestatus.txt";
                        bSS = true;
                        bShowMainWindow = false;
                        break;

                    case "servicemonitor":
                        Logname = "servicemonitor.txt";
                        bServiceMonitor = true;
                        bShowMainWindow = false;
                        break;

                    case "360uninstall":
                        Logname = "360uninstall.txt";
                        b360Uninstall = true;
                        bShowMainWindow = false;
                        break;

                    case "cvuninstall":
                        Logname = "cvuninstall.txt";
                        bCVUninstall = true;
                        bShowMainWindow = false;
                        break;

                    case "idriveuninstall":
                        Logname = "idriveuninstall.txt";
                        bBriveDorUninstall = true;
                        bShowMainWindow = false;
                        break;

                    case "chuninstall":
                        Logname = "chuninstall.txt";
                        bCHUninstall = true;
                        bShowMainWindow = false;
                        break;

                    case "msiuninstall":
                        Logname = "msiuninstall.txt";
                        bMSIUninstall = true;
                        bShowMainWindow = false;
                        break;

                    case "pdfdll":
                        Logname = "pdfdll.txt";
                        bPdfdll = true;
                        bShowMainWindow = false;
                        break;

                    case "webview":
                        Logname = "webview.txt";
                        bWebView = true;
                        bShowMainWindow = false;
                        break;

                    case "auto_update_from_web":
                        Logname = "WebAutoUpdate.txt";
                        bAutoupdatefromWebMsgTo = true;
                        bShowMainWindow = false;
                        break;

                    case "32bitviewerzip":
                        Logname = "32bitviewerzip.txt";
                        b32Viewerzip = true;
                        bShowMainWindow = false;
                        break;

                    case "storeappviewerzip":
                        Logname = "storeAppviewerzip.txt";
                        StoreAppViewerzip = true;
                        bShowMainWindow = false;
                        break;

                    case "perfviewerzipapp":
                        Logname = "PerformanceViewer.txt";
                        bPerformanceViewerzip = true;
                        bShowMainWindow = false;
                        break;

                    case "trayrefresh":
                        Logname = "trayrefresh.txt";
                        btrayRefresh = true;
                        bShowMainWindow = false;
                        break;
                   

                    case "ffmpeg":
                        Logname = "ffmpeg.txt";
                        bShowMainWindow = false;
                        bFFmpeg = true;
                        break;

                    // The strProductname set here does not last, because GetMutexName runs after
                    // this switch and sets "RPC" unless the HelpDesk file name or path applies.
                    case "launchhdviewer":
                        strProductname = "HelpDesk";
                        Logname = "launchhdviewer.txt";
                        bhdViewer = true;
                        bShowMainWindow = false;
                        break;
                    // Exits with code 1 if RPCSettings.ini already records this step as done
                    // ("1"), or if GetOSName is not "Win7Family" (any 6.1 system). Only otherwise
                    // is the mode flag set and startup continues. An exception while reading the
                    // setting or the OS also exits with code 1.
                    case "vcredist2008":
                        try
                        {
                            Logname = "Vcredist2008.txt";
                            if (ini.Read("Vcredist2008", "General Settings") == "1")
                            {
                                Log.WriteErrorLog("VC2008 - already installed, so closing downloader");
                                // Environment.Exit ends the process at once, before the mutex or
                                // window is created.
                                System.Environment.Exit(1);
                                Application.Current.Shutdown();
                            }
                            else
                            {
                                if (GetOSName() == "Win7Family")
                                {
                                    bVcredist2008 = true;
                                    bShowMainWindow = false;
                                    Log.WriteErrorLog("@@@ VC2008 - download / installation starts");
                                }
                                else
                                {
                                    Log.WriteErrorLog("VC2008 - Since it's not Win7Family, closing app");
                                    System.Environment.Exit(1);
                                    Application.Current.Shutdown();
                                }
                            }
                        }
                        catch (Exception vx)
                        {
                            Log.WriteErrorLog("E @ vcredist2008 download [" + vx + "]");
                            System.Environment.Exit(1);
                            Application.Current.Shutdown();
                        }
                        break;
                }
            }

            // Bare file name of the running executable. GetMutexName compares it with the HelpDesk
            // executable name.
            string processname = Process.GetCurrentProcess().MainModule.FileName;
            string Filename = processname.Substring(processname.LastIndexOf('\\') + 1);

            bool aIsNewInstance = false;
            string strApplicationPath = strFilename;
            // Created with initiallyOwned true, and aIsNewInstance reports whether this process
            // created the named mutex. The Global\ prefix places the name in the machine-wide
            // namespace, so copies in other user sessions see it too.
            Mutex m_mutex = new Mutex(true, GetMutexName(Filename, strApplicationPath), out aIsNewInstance);
            try
            {
                string sCultureInfo = ini.Read("CultureInfo", "General Settings");
                // An empty culture name would give the invariant culture, so it is skipped. An
                // unknown name throws here. That is logged, and in both cases the thread keeps
                // the system UI culture.
                if (!string.IsNullOrEmpty(sCultureInfo))
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sCultureInfo);
                Log.WriteErrorLog(" Current CultureInfo [" + System.Globalization.CultureInfo.CurrentUICulture.Name + "]");
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Exception @ setting culture info [" + ex + "]");
            }

            // Keeps a copy of Path.INI in a "legacy" subfolder of the install when that folder
            // exists. If the application folder has no Path.INI, one is written first with a data
            // path chosen by setup type, an Install value of 1 and the roaming AppData folder.
            // Failures are logged and startup goes on.
            try
            {
                string AppPath = ApplicationPath;
                Log.WriteErrorLog("Application path [" + AppPath + "]");

                if (Directory.Exists(AppPath + "legacy"))
                {
                    string strLegacyPath = AppPath + "legacy" + "\\" + "Path.INI";
                    string strAppPath = AppPath + "Path.INI";

                    if (File.Exists(strAppPath))
                    {
                        if (!File.Exists(strLegacyPath))
                        {
                            // An existing legacy copy is never overwritten here, so it keeps
                            // whatever Path.INI held when it was first copied.
                            File.Copy(strAppPath, strLegacyPath);
                            Log.WriteErrorLog("Path.INI copied in legacy folder");
                        }
                        else
                        {
                            Log.WriteErrorLog("Path.INI already existed in legacy folder");
                        }
                    }
                    else
                    {
                        Log.WriteErrorLog("Path.INI doesn't existed in application path");
                        IniFile aPathINI = new IniFile("Path.INI");
                        // The data path is CommonApplicationData plus the folder name the mapping
                        // gives for this setup type, ending in a backslash. The HelpDesk Viewer
                        // branch is reached only if SetupType is none of the three values.
                        if (ProductInfo.SetupType == SetupTypeEnum.ViewerOnly)
                        {
                            aPathINI.Write("path", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly) + "\\", "Path");

                        }
                        else if (ProductInfo.SetupType == SetupTypeEnum.Host)
                        {
                            aPathINI.Write("path", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host) + "\\", "Path");
                        }
                        else if (ProductInfo.SetupType == SetupTypeEnum.FullSuite)
                        {
                            aPathINI.Write("path", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite) + "\\", "Path");
                        }
                        else if (AppPath.Contains("HelpDesk Viewer"))
                        {
                            aPathINI.Write("path", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "HelpDesk Viewer" + "\\", "Path");
                        }
                        aPathINI.Write("value", "1", "Install");

                        string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        aPathINI.Write("AppData", AppData, "Path");
                        // Copies from strAppPath, so it succeeds only if IniFile wrote Path.INI to
                        // that same application-folder path. Otherwise File.Copy throws and the
                        // outer catch logs it.
                        if (!File.Exists(strLegacyPath))
                        {
                            File.Copy(strAppPath, strLegacyPath);
                            Log.WriteErrorLog("Path.INI copied in legacy folder");
                        }
                    }
                }
                else
                    Log.WriteErrorLog("legacy folder doesn't exist");
            }
            catch (Exception aEx)
            {
                Log.WriteErrorLog("E @ ini [" + aEx + "]");
            }
            // Only the process that created the mutex builds the window. With bShowMainWindow set,
            // ShowDialog blocks here until the window closes. In the background modes the window
            // is created but left collapsed and never shown.
            if (aIsNewInstance)
            {
                try
                {
                    MainWindow mainWindow = new MainWindow();
                    // The handler captures m_mutex, so the mutex object stays referenced while the
                    // window lives and is closed when the window closes.
                    mainWindow.Closed += ((object sender2, EventArgs args) => { m_mutex.Close(); });
                    if (bShowMainWindow)
                    {
                        if (bVcredist != true)
                        {
                            mainWindow.ShowDialog();
                        }
                        else
                        {
                            mainWindow.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        mainWindow.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                catch (Exception e1)
                {
                    Log.WriteErrorLog("Exception @ Showing window [" + e1 + "]");
                }
            }
            else
            {
                // Another process already holds this mode's mutex, so this one ends at once
                // without running any mode.
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Chooses the mutex name and, as a side effect, strProductname. The HelpDesk check comes
        /// first and covers every mode, so all HelpDesk runs share one mutex. Otherwise the first
        /// true flag in this chain wins, and because the switch sets at most one flag, each mode
        /// gets its own name. Example: "/scheduler" run from a "RemotePC Host" folder sets
        /// bCommandline with SetupType Host, giving the RemotePCHostScheduler name.
        /// </summary>
        private string GetMutexName(string strFilename, string ApplicationPath)
        {
            if (strFilename == "RPCHelpDeskDownloader.exe" || ApplicationPath.Contains("HelpDesk Viewer"))
            {
                strProductname = "HelpDesk";
                return "Global\\RPCHelpDeskDownloaderMutex2018";//Helpdesk 
            }
            strProductname = "RPC";
            if (bServicehealthCheck)
                return "Global\\RPCDownloaderMutex2016Servicehealth";
            else if (bAutoServiceStop)
                return "Global\\RPCDownloaderMutex2016AutoServiceStop";
            else if (bVcredist)
                return "Global\\RPCDownloaderMutex2016Vcredist";
            else if (bPrinterVcredist)
                return "Global\\RPCDownloaderMutex2016PrinterVcredist";
            else if (bVcredist2008)
                return "Global\\RPCDownloaderMutex2016Vcredist2008";
            else if (b360)
                return "Global\\RPCDownloaderMutex2016b360";
            else if (bCommandline || bAutoupdatefromWebMsgTo)
            {
                if (ProductInfo.SetupType == SetupTypeEnum.FullSuite)
                    return "Global\\RPCDownloaderMutex2016RemotePCScheduler";
                else if (ProductInfo.SetupType == SetupTypeEnum.Host)
                    return "Global\\RPCDownloaderMutex2016RemotePCHostScheduler";
                else if (ProductInfo.SetupType == SetupTypeEnum.ViewerOnly)
                    return "Global\\RPCDownloaderMutex2016RemotePCViewerScheduler";
                else
                    return "Global\\RPCDownloaderMutex2016Scheduler";
            }
            else if (bSuiteLaunch)
                return "Global\\RPCDownloaderMutex2016SuiteLaunch";
            else if (bViewerUILaunch)
                return "Global\\RPCDownloaderMutex2016ViewerUILaunch";
            else if (bCodec)
                return "Global\\RPCDownloaderMutex2016Codec";
            else if (bCodecAutoupdate)
                return "Global\\RPCDownloaderMutex2016CodecAupdate";
            else if (bSS)
                return "Global\\RPCDownloaderMutex2016SS";
            else if (b360Uninstall)
                return "Global\\RPCDownloaderMutex2016360uninstall";
            else if (bCodecViewerAutoupdate)
                return "Global\\RPCDownloaderMutex2016CodecViewerAutoupdate";
            else if (bCodecViewerDownload)
                return "Global\\RPCDownloaderMutex2016CodecViewerDownload";
            else if (bCVUninstall)
                return "Global\\RPCDownloaderMutex2016CVUninstall";
            else if (bBriveDorUninstall)
                return "Global\\RPCDownloaderMutex2016idriveuninstall";
            else if (bCHUninstall)
                return "Global\\RPCDownloaderMutex2016bCHUninstall";
            else if (bMSIUninstall)
                return "Global\\RPCDownloaderMutex2016bMSIUninstall";
            else if (bServiceMonitor)
                return "Global\\RPCDownloaderMutex2016bServiceMonitor";
            else if (bPdfdll)
                return "Global\\RPCDownloaderMutex2016bPdfdll";
            else if (bWebView)
                return "Global\\RPCDownloaderMutex2016bWebView";
            else if (b32Viewerzip)
                return "Global\\RPCDownloaderMutex2016b32Viewerzip";
            else if (StoreAppViewerzip)
                return "Global\\RPCDownloaderMutex2016StoreAppViewerzip";
            else if (bPerformanceViewerzip)
                return "Global\\RPCDownloaderMutex2016bPerformanceViewerzip";
            else if (bhdViewer)
                return "Global\\RPCDownloaderMutex2016bhdViewer";
            else if (bhdViewerAutoUpdate)
                return "Global\\RPCDownloaderMutex2016bhdViewerAutoUpdate";
            else if (btrayRefresh)
                return "Global\\RPCDownloaderMutex2016btrayRefresh";
            else if (bFFmpeg)
                return "Global\\RPCDownloaderMutex2016bFFmpeg";

            else
                return "Global\\RPCDownloaderMutex2016";
        }
    }
    /// <summary>
    /// Appends lines to log files under App.dataPath. Both overloads swallow every I/O error, so
    /// logging never throws into the caller.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Writes the exception's Source and Message to the fixed file RPCDownloaderLogFile.txt,
        /// adding a backslash after dataPath. It ignores Logname and skips the size trimming of the
        /// string overload. A null ex throws inside the try, and nothing is written.
        /// </summary>
        public static void WriteErrorLog(System.Exception ex)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(App.dataPath + "\\RPCDownloaderLogFile.txt", true);
                sw.WriteLine(System.DateTime.Now.ToString() + ": " + ex.Source.ToString().Trim() + "; " + ex.Message.ToString().Trim());
                sw.Flush();
                sw.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes one timestamped line to dataPath + Logname. A missing file is created; an
        /// existing one is trimmed if it is over 1 MB, then opened for append. Example: a 1.5 MB
        /// log is cut to its last 512 KB before the new line is added. Any failure is swallowed,
        /// and the writer is closed if it was opened.
        /// </summary>
        public static void WriteErrorLog(string sExceptionName)
        {
            try
            {
                StreamWriter sw = null;
                try
                {
                    if (!File.Exists(App.dataPath + App.Logname))
                    {
                        sw = new StreamWriter(App.dataPath + App.Logname);
                    }
                    else
                    {
                        try
                        {
                            // FileShare.ReadWrite lets the trim open the file even when another
                            // writer has it open.
                            using (FileStream fs = new FileStream(App.dataPath + App.Logname, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                            {
                                if (fs != null)
                                {
                                    const int closureSize = 512 * 1024;
                                    const long maxFileSize = 1 * 1024 * 1024;
                                    // Keeps only the newest 512 KB. It seeks to 512 KB before the
                                    // end, reads that tail, truncates the file to 512 KB and
                                    // writes the tail back at offset 0. A file of 1 MB or less is
                                    // left alone.
                                    if (fs.Length > maxFileSize)
                                    {
                                        using (MemoryStream ms = new MemoryStream(closureSize))
                                        {
                                            fs.Seek(-closureSize, SeekOrigin.End);
                                            byte[] contentBefore1MB = new byte[closureSize];
                                            fs.Read(contentBefore1MB, 0, closureSize);
                                            ms.Write(contentBefore1MB, 0, closureSize);
                                            ms.Position = 0;
                                            // The tail is already held in memory, so truncating is
                                            // harmless. SetLength keeps the first 512 KB, and
                                            // CopyTo then overwrites them with the tail.
                                            fs.SetLength(closureSize);
                                            fs.Position = 0;
                                            ms.CopyTo(fs);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                        // Reached even when trimming failed, so the entry is still appended to the
                        // untrimmed file.
                        sw = File.AppendText(App.dataPath + App.Logname);
                    }
                    // The line format is "Data Time: <local time> --> <text>", and the time uses
                    // the current culture's default date format.
                    sw.WriteLine("Data Time: " + System.DateTime.Now.ToString() + " --> " + sExceptionName);
                }
                catch (Exception) { }

                // sw stays null when opening failed, so only an opened writer is closed. Closing
                // it flushes the line to disk.
                if (sw != null)
                    sw.Close();
            }
            catch (Exception) { }
        }
    }
}
