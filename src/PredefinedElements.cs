/*
 * Gathers, in one internal static class, the fixed strings and numbers that the client's parts
 * share. These include registry paths and value names; INI file, section and key names; keys read
 * from server, pipe and websocket messages; code values; and sizes for the computer-list
 * interface. Every member is a const, so the compiler copies each value into the code that uses
 * it, and a change only reaches code rebuilt against it. The class holds no state and has no
 * methods, so there is no setup or call order to respect. Several constants share the same text
 * under different names, so changing one leaves the other as it was.
 */
namespace RPCDownloader
{
    #region Used Name Spaces

    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Text;

    #endregion Used Name Spaces

    #region Class Declaration

    /// <summary>
    /// <c>PredefinedElements</c> Holds the constant declarations.
    /// </summary>
    internal static class PredefinedElements
    {
        #region FieldDeclarations

        /// <summary>
        /// The application version number
        /// </summary>
        public const string RELEASE_DATE = "31/12/2022";
        /// <summary>
        /// Held as dotted text rather than a number. An ordinal string comparison would rank
        /// "7.6.9" above "7.6.70", so a version check has to split on the dots and compare the
        /// parts as integers.
        /// </summary>
        public const string VERSION = "7.6.70";

        /// <summary>
        /// The Application registry keys
        /// </summary>
        public const string EASEOFACCESS = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
        /// <summary>
        /// Verbatim string, so each backslash is a literal separator in a registry subkey path. The
        /// hive it sits under is chosen by the code that opens it, not here. RPC_VIEWER_SETTINGS is
        /// a separate key, so a value name written under one is not found under the other.
        /// </summary>
        public const string RPC_SETTINGS = @"SOFTWARE\RemotePC\RPC Settings";
        /// <summary>
        /// These are value names only, each paired with a key path such as RPC_SETTINGS when read
        /// or written. RegistryKey.GetValue returns null for a name that does not exist, so a
        /// misspelled name yields no value rather than an error.
        /// </summary>
        public const string RPC_USERNAME = "Username";
        public const string RPC_CLIENT_SIGNATURE = "Sig";
        /// <summary>
        /// Password and Access Password are distinct value names under the same key. The second
        /// contains a space that must be passed exactly.
        /// </summary>
        public const string RPC_PASSWORD = "Password";
        public const string RPC_HOSTDESC = "Host Description";
        public const string RPC_SCRIPTHOSTDESC = "ScriptHostDesc";
        public const string RPC_APWD = "Access Password";
        /// <summary>
        /// Windows matches registry value names without regard to case, so the mixed casing of
        /// IsDefaultkey and isPKUnicode has no effect on lookups.
        /// </summary>
        public const string RPC_ISDEFAULTKEY = "IsDefaultkey";
        public const string RPC_ISPKUnicode = "isPKUnicode";
        public const string RPC_DP = "DynamicExchangeRequired";
        public const string RPC_REMME = "Remember Me";
        public const string RPC_VIEWER_SETTINGS = @"SOFTWARE\RemotePC\RPC Viewer";
        /// <summary>
        /// HostId is also the text of RPC_INI_HOST_ID. Registry and INI code therefore use matching
        /// names, but through two separate constants that must be kept equal by hand.
        /// </summary>
        public const string RPC_HID = "HostId";
        public const string RPC_SERVICE_TYPE = "ServiceType";
        public const string RPC_INSTANT_INSESSION = "InstantInSession";
        public const string RPC_HOST_TYPE = "HostType";

        ////Old RPC settings
        public const string OLD_RPC_HOST_SETTINGS = @"SOFTWARE\AldeVia\RemotePC Host";
        /// <summary>
        /// Wow6432Node is where 64-bit Windows keeps the 32-bit view of the SOFTWARE key. This path
        /// pairs with OLD_RPC_HOST_SETTINGS to reach values that a 32-bit process wrote when they
        /// are read from a 64-bit process.
        /// </summary>
        public const string OLD_RPC_HOST_SETTINGS64 = @"SOFTWARE\Wow6432Node\AldeVia\RemotePC Host";
        /// <summary>
        /// This OLD_ path sits under a different vendor folder from the two above it. No single
        /// parent key covers every OLD_ location, so each path must be opened on its own.
        /// </summary>
        public const string OLD_RPC_HOST_DATA = @"SOFTWARE\SelmeRia\RemotePC\RPC Server settings";

        public const string OLD_RPC_VIEWER_DATA = @"SOFTWARE\SelmeRia\RemotePC\RemotePC Viewer";
        public const string OLD_RPC_VIEWER_SETTINGS = @"SOFTWARE\AldeVia\RemotePC Viewer";
        /// <summary>
        /// The 64-bit view counterpart of OLD_RPC_VIEWER_SETTINGS, mirroring the host pair above.
        /// </summary>
        public const string OLD_RPC_VIEWER_SETTINGS64 = @"SOFTWARE\Wow6432Node\AldeVia\RemotePC Viewer";

        public const string RPC_INSTALL_PATH = "InstallPath";

        /// <summary>
        ///  User is  OFFLINE and Not Logged in
        /// </summary>
        public const int RPC_IS_OFFLINE_NOTLOGGGEDIN = 3;

        /// <summary>
        /// User OFFLINE
        /// </summary>
        public const int RPC_IS_OFFLINE = 0;

        /// <summary>
        /// User ONLINE
        /// </summary>
        public const int RPC_IS_ONLINE = 1;

        /// <summary>
        /// User INSESSION
        /// </summary>
        public const int RPC_IS_INSESSION = 2;

        /// <summary>
        /// User Is Signed
        /// </summary>
        public const int RPC_IS_SINGEDIN = 4;

        /// <summary>
        /// The Ini File Names
        /// </summary>
        public const string RPC_CONFIGINI_FILE_NAME = "RPCConfig.ini";

        /// <summary>
        /// None of these file names carries a directory, so each is joined to a folder by the
        /// caller. RPCConfig.ini, RPCSettings.ini and HostDesc.ini are distinct files, and a key
        /// written to one is not visible in another.
        /// </summary>
        public const string RPC_INI_FILE_NAME = "RPCSettings.ini";
        public const string RPC_HOSTDESCINI_FILE_NAME = "HostDesc.ini";
        public const string RPC_JSON_FILE_NAME = @"RPCWhiteboard.txt";

        /// <summary>
        /// The Ini Keys
        /// </summary>
        public const string RPC_INI_SEC_GEN = "General Settings";

        /// <summary>
        /// INI section names appear in square brackets, and a key is only found when read from the
        /// section it was written to. Section and key constants must therefore be used in matching
        /// pairs.
        /// </summary>
        public const string RPC_INI_SEC_NW = "Network Settings";
        public const string RPC_INI_SEC_ADV = "Advanced Settings";
        public const string RPC_INI_SEC_PROXY = "Proxy Settings";

        /// <summary>
        /// These lower-case proxy keys differ in text from the ProxyUsername and ProxyPassword keys
        /// among the RPC_INI_SET_ names. The two groups address separate entries even when they sit
        /// in the same section.
        /// </summary>
        public const string RPC_INI_LOCAL_PROXYTYPE = "proxytype";
        public const string RPC_INI_LOCAL_PROXYIP = "proxyip";
        public const string RPC_INI_LOCAL_PROXYPORT = "proxyport";
        public const string RPC_INI_LOCAL_PROXYUNAME = "username";
        public const string RPC_INI_LOCAL_PROXYPWD = "password";

        /// <summary>
        /// RegSettings and RegSettings Instant are separate sections, so the same key names can
        /// hold different values in each without clashing.
        /// </summary>
        public const string RPC_INI_SEC_REGSETTING = "RegSettings";
        public const string RPC_INI_SEC_REGSETTING_INSTANT = "RegSettings Instant";

        public const string RPC_INI_SEC_Desktop_Click = "DesktopIconClick";
        /// <summary>
        /// The section name TestProxy and the key TestingProxy (RPC_INI_SET_TestProxy) are
        /// different strings despite their similar names. Each constant reaches only its own entry.
        /// </summary>
        public const string RPC_INI_SEC_TestProxy = "TestProxy";

        public const string RPC_INI_SEC_PROXYLIST = "ProxyList";
        public const string RPC_INI_SEC_PROXYCOUNT = "ProxyCount";
        public const string RPC_INI_SEC_ISPROXTCREDENTIALS_ENABLED = "IsProxyCredentialsEnabled";

        public const string RPC_INI_SET_AL = "AutoLock";
        public const string RPC_INI_SET_LSE = "OnCloseLock";
        public const string RPC_INI_SET_RK = "RememberKey";
        public const string RPC_INI_SET_FFRM = "ForceFullRM";
        public const string RPC_INI_SET_VHW = "ViewerHW";
        public const string RPC_INI_SET_TBC = "ToolBar";
        public const string RPC_INI_SET_MMM = "MonitorMsg";
        public const string RPC_INI_SET_USA = "AutoUpdate";
        public const string RPC_INI_SET_LAN_ACT = "Activate";
        public const string RPC_INI_SET_LAN_DEACT = "Deactivate";
        public const string RPC_INI_SET_UDP = "CheckUDP";
        public const string RPC_INI_SET_CV = "CheckVersion";
        /// <summary>
        /// Monthly, Weekly and Never are capitalised, and C# string equality is ordinal and
        /// case-sensitive. A read value of "weekly" would therefore match none of them.
        /// </summary>
        public const string RPC_INI_SET_MONTHLY = "Monthly";
        public const string RPC_INI_SET_WEEKLY = "Weekly";
        public const string RPC_INI_SET_NEVER = "Never";
        public const string RPC_INI_SET_EP = "enableProxy";
        public const string RPC_INI_SET_PIP = "IPAddress";
        public const string RPC_INI_SET_PPORT = "ProxyPort";
        public const string RPC_INI_SET_PAUTH = "Authentication";
        public const string RPC_INI_SET_PUN = "ProxyUsername";
        public const string RPC_INI_SET_PPWD = "ProxyPassword";
        public const string RPC_INI_SET_LP = "LocalProxy";
        public const string RPC_INI_SET_SS = "ServiceStarted";
        public const string RPC_INI_SET_InS = "InSession";
        public const string RPC_INI_SET_TestProxy = "TestingProxy";
        public const string RPC_INI_SET_ProxyName = "Proxy";

        /// <summary>
        /// The Response Keys
        /// </summary>
        public const string RPC_USER_PLANTYPE = "PlanType";

        public const string RPC_USER_FIRSTNAME = "FirstName";
        public const string RPC_USER_ACCOUNT_STATUS = "AccountStatus";
        public const string RPC_Host_BESTPROXY = "HostBestProxy";
        /// <summary>
        /// RememberMe has no space, unlike the registry value name Remember Me held by RPC_REMME.
        /// The INI and registry copies of this setting use different names.
        /// </summary>
        public const string RPC_INI_SET_REMEMBER_ME = "RememberMe";
        public const string RPC_INI_SET_REMEMBER_AUTOLOGIN = "RememberAutoLogin";
        public const string RPC_Host_BHSDRIVER = "InstallDisplayDriver";
        public const string RPC_Host_PRINTERDRIVER = "IsPrinterInstalled";

        /// <summary>
        /// The API parameters
        /// </summary>
        public const string RPC_USER_ECOMFLAG = "ecomflag";

        public const string RPC_USER_LOGIN = "Login";
        /// <summary>
        /// The success marker is the text "true", the same literal as RPC_INI_VALUE_TRUE. Because
        /// it is a string, a check against it is an exact text match, and "True" would not count
        /// under ordinal comparison.
        /// </summary>
        public const string RPC_USER_LOGIN_SUCCESS = "true";

        public const string RPC_CONNECT_FROM = "ConnectFrom";
        public const string RPC_START_PERFORMANCE_SERVICE = "StartPerformanceService";

        /// <summary>
        /// OAUTH api parameter
        /// </summary>
        public const string RPC_USER_LOGIN_GOOGLE_REGISTRATION_ID = "google";

        /// <summary>
        /// The three sign-in provider identifiers are lower-case literals, so any parameter or
        /// comparison built from them keeps that exact casing.
        /// </summary>
        public const string RPC_USER_LOGIN_MICROSOFET_REGISTRATION_ID = "microsoft";

        public const string RPC_USER_LOGIN_APPLE_REGISTRATION_ID = "apple";
        public const string RPC_AUDIO_DEVICE = "AudioDevice";
        public const string RPC_PREVIOUSANDCURRENTUSER_SAME = "PreviousAndCurrentUserSame";

        public const string RPC_INI_PRINT_SCREEN_TYPE = "PrintScreenType";
        public const string RPC_INI_PRINT_SCREEN_PATH = "PrintScreenFilePath";

        /// <summary>
        /// The four print-screen modes are the strings "1" to "4", not numbers. They go into the
        /// INI under PrintScreenType as text, and a read value is matched by string equality, so
        /// "01" or " 1" would match none of them.
        /// </summary>
        public const string RPC_INI_PRINT_SCREEN_TYPE_REMOTE = "1";
        public const string RPC_INI_PRINT_SCREEN_TYPE_LOCAL = "2";
        public const string RPC_INI_PRINT_SCREEN_TYPE_SAVE = "3";
        public const string RPC_INI_PRINT_SCREEN_TYPE_COPY = "4";

        /// <summary>
        /// Additional settings keys
        /// </summary>
        public const string RPC_INI_SET_WP = "RemoveWallpaper";

        public const string RPC_INI_SET_DA = "DisableAero";
        public const string RPC_INI_SET_FS = "FontSmothing";
        public const string RPC_TRAY_MINIMIZE = "MinimizeTray";



        public const string RPC_INI_NOTIFY = "Notify";
        public const string RPC_SHOWRPCNOTIFICATIONS = "ShowRPCNotifications";
        /// <summary>
        /// sendkeycombinations
        /// </summary>
        public const string RPC_INI_SET_SENDKEYCOMBINATIONSENABLED = "KeyC";
        public const string RPC_INI_SET_EL = "EnableLan";
        public const string RPC_INI_SET_DISABLEUDP = "disable_p2p";

        /// <summary>
        /// Encoder Format
        /// </summary>
        public const string RPC_INI_ENABLE_H265 = "profile";
        public const string RPC_INI_SEC_ENCODER = "encoder";
        public const string RPC_INI_SET_REMOTECURSOR = "CursorIcon";


        /// <summary>
        /// Setting key value for classic menu
        /// </summary>
        public const string RPC_COREVIEWER_CLASSIC_MENU = "CoreviewerClassicMenu";

        /// <summary>
        /// Host wallpaper key
        /// </summary>
        public const string RPC_INI_SET_HHW = "HostHW";

        /// <summary>
        /// Setting key value for connecting VIA RDP
        /// </summary>
        public const string RPC_INI_SET_RDP = "ConnectViaRDP";

        /// <summary>
        /// Setting key value for Auto web login
        /// </summary>
        public const string RPC_INI_SET_AWL = "AWL";

        public const string RPC_INI_SET_WRITEAWL = "AllowWinAuth";

        /// <summary>
        /// Setting Key value for starting RPC with windows
        /// </summary>
        public const string RPC_INI_SET_START_RPC_WITHWINDOWS = "StartRPCWithWindows";

        public const string RPC_INI_SET_SELECTED_QUALITY = "SelectedQuality";
        public const string RPC_SELECTEDQUALITY_AUTO = "auto";
        public const string RPC_SELECTEDQUALITY_QUALITY = "quality";
        public const string RPC_SELECTEDQUALITY_SPEED = "speed";

        public const string RPC_INI_SET_IA = "Inactivity";

        /// <summary>
        /// The default is kept as text so it can be written straight into the INI. Code that needs
        /// a number must parse it, which turns "1440" into 1440.
        /// </summary>
        public const string RPC_INACTIVITY_DEFAULT_TIME = "1440";

        /// <summary>
        /// Recording file path
        /// </summary>
        public const string RPC_RECORDING_FILEPATH = "RecFilePath";

        /// <summary>
        /// Recording automatically
        /// </summary>
        public const string RPC_RECORDING_AUTOMATICALLY = "RecordingAutomatically";

        /// <summary>
        /// Recording Limit
        /// </summary>
        public const string RPC_RECORDING_LIMIT = "RecordingLimit";

        /// <summary>
        /// Web Login WOL Details
        /// </summary>
        public const string RPC_INI_WOLMID = "WOLMID";

        /// <summary>
        /// Several WOL names contain spaces, which INI keys and registry value names allow. They
        /// must be passed exactly, spaces included, or the lookup reaches a different entry.
        /// </summary>
        public const string RPC_INI_WOL = "WOL";
        public const string RPC_INI_WOL_LOCAL = "WOL Local";
        public const string RPC_INI_WOL_LOCAL_ID = "WOL Local MacID";
        public const string RPC_INI_WOL_PUBLIC = "WOL Public";
        public const string RPC_INI_ADAPER_MACADDRESS = "AllAdapterMacAddress";

        /// <summary>
        /// Dark Theme
        /// </summary>
        public const string RPC_DARK_THEME = "DarkTheme";
        public const string RPC_ENABLE_SYSTEM_THEME = "EnableSystemTheme";
        public const string RPC_CURRENT_THEME = "CurrentTheme";

        public const string RPC_COMPACT_VIEW = "CompactView";

        public const string RPC_INI_PREVENT_SLEEP = "PreventSleep";
        #endregion FieldDeclarations

        #region Multi use variables

        /// <summary>
        /// Shared value literals keep writers and readers of flags on the same spelling. "1" and
        /// "true" are different texts, so a flag written as "1" does not equal RPC_INI_VALUE_TRUE,
        /// and a reader must compare against the spelling that was actually written.
        /// </summary>
        public const string RPC_INI_VALUE_ZERO = "0";
        public const string RPC_INI_VALUE_ONE = "1";
        public const string RPC_INI_VALUE_TWO = "2";
        public const string RPC_INI_VALUE_THREE = "3";
        public const string RPC_INI_VALUE_TRUE = "true";
        public const string RPC_INI_VALUE_FALSE = "false";
        public const string RPC_INI_VALUE_EMPTY = "";

        /// <summary>
        /// HostAT and ViewerAT name two separate token entries, and AT names a third, so a value
        /// stored under one is never read back under another.
        /// </summary>
        public const string RPC_INI_HOST_ACCESSTOKEN = "HostAT";
        public const string RPC_INI_HOST_ID = "HostId";
        public const string RPC_INI_HOSTPROXY_TOPIC = "HostPT";
        public const string RPC_INI_WOL_UPDATED = "WOL Updated";
        public const string RPC_INI_UPDATED_GROUP_DETAILS = "update_group_details";
        /// <summary>
        /// ConnectButtonClickTime is also the value of RPC_INI_GET_CONNECTVALUE, so both names read
        /// and write the same entry.
        /// </summary>
        public const string RPC_INI_CONNECT_BUTTON_CLICK_TIME = "ConnectButtonClickTime";

        public const string RPC_INI_VIEWER_ACCESSTOKEN = "ViewerAT";
        public const string RPC_INI_AT = "AT";

        public const string RPC_INI_GET_FTLAUNCHVALUE = "UnattendedFTLaunch";
        public const string RPC_INI_FT_PID = "FtPid";
        public const string RPC_INI_FT_HOSTIPADDRESSS = "FTHostIPAddress";
        public const string RPC_INI_FT_DISABLELAN = "disable_ftlan";
        public const string RPC_INI_FTOSCRED_VALID = "FTOSCred Valid";
        public const string RPC_INI_FT_MSGTO_VIA_SUITE = "MessageToViaSuiteForFT";
        public const string RPC_INI_FT_MSGTO_VIA_SUITE_PIPE = "MessageToViaSuitePipeForFT";
        public const string RPC_INI_FT_MSGTO_VIA_SUITE_BEST_PROXY = "MessageToViaSuiteForFTBestProxy";
        public const string RPC_INI_FT_MSGTO_VIA_SUITE_BEST_FREE_PORT = "MessageToViaSuiteForFTFreePort";

        /// <summary>
        /// CMD Transfer settings
        /// </summary>
        public const string RPC_INI_FTCMD_PID = "FtCMDPid";

        public const string RPC_INI_CMDUTILITY_SETTINGS = "CmdUtility_Settings";
        public const string RPC_INI_CMD_BLOCKED = "Blocked";

        /// <summary>
        /// Operation names are lower-case snake_case text. file_transfer is also the value of
        /// RPC_DEPLOYMENT_FT, so the same string serves in both roles.
        /// </summary>
        public const string RPC_HOST_STATE_OP_FT = "file_transfer";
        public const string RPC_HOST_STATE_OP_WHITEBOARD = "whiteboard";
        public const string RPC_HOST_STATE_OP_CHAT = "chat";
        public const string RPC_HOST_STATE_OP_SCH_CONNECTION = "scheduler_connection";
        public const string RPC_HOST_STATE_OP_SCH_FT = "scheduler_file_transfer";
        public const string RPC_HOST_STATE_OP_SCH_CMD = "scheduler_commandline_viewer";
        public const string RPC_HOST_STATE_OP_SCH_VIDEO_CHAT = "scheduler_video_chat";

        /// <summary>
        /// The logged-in state codes "0", "1" and "2" are strings, and the connection type codes
        /// reuse "1" and "2". A bare "1" therefore means lock or classic depending only on the
        /// field it came from.
        /// </summary>
        public const string RPC_HOST_STATE_LOGGEDIN = "0";
        public const string RPC_HOST_STATE_LOCK = "1";
        public const string RPC_HOST_STATE_SIGNOUT = "2";
        public const string RPC_HOST_STATE_CLASSIC_CONNECTION = "1";
        public const string RPC_HOST_STATE_PERFORMANCE_CONNECTION = "2";

        /// <summary>
        /// Evaluates to 5000 at compile time. As an int constant it can be passed directly wherever
        /// an integer count is expected.
        /// </summary>
        public const int RPC_HOST_STATE_TIME_OUT = 5 * 1000;

        public const string RPC_INI_HOSTOS = "HostOS";
        public const string RPC_INI_ATTENDED = "Attended";
        public const string RPC_INI_HOSTVERSION = "HostVersion";

        public const string RPC_INI_HOST_MACHINE_ID = "HostMachineID";
        public const string RPC_INI_HOSTOSDETAILS = "HostOSDetails";

        public const string RPC_INI_CONNECTALLOWTIME = "ConnectAllowTime";

        public const string RPC_INI_UNICODEHD = "UnicodeHD"; //Data member to check whether same machine id can register again with same subuser after hard delete.

        public const string RPC_INI_HOSTPUBLICIP = "hostpublicIP";
        public const string RPC_INI_CONNECTEDHOST = "connectedhost";
        public const string RPC_INI_ISPKDEFAULT = "ispkdefault";
        /// <summary>
        /// ReceiveSound is also the value of RPC_INI_SET_RS, so both names reach the same entry.
        /// </summary>
        public const string RPC_INI_RECEIVESOUND = "ReceiveSound";
        public const string RPC_INI_UPGRADEJASON = "UpgradeJason";
        public const string RPC_INI_UPDATE_ACCOUNT_STATUSJASON = "UpdateAccountStatusJason";
        public const string RPC_INI_FLAG12_SET = "flag12_set ";
        public const string RPC_INI_FLAG12_VALUE = "flag12_value ";
        /// <summary>
        /// RPC_NOPOLICY holds the same text, so either constant works in a comparison against
        /// nopolicy.
        /// </summary>
        public const string RPC_INI_NOPOLICY = "nopolicy";
        public const string RPC_INI_POLICY_SETTING_COMPUTER = "PolicySettingComputer";
        public const string RPC_INI_POLICY_SETTING = "PolicySetting";
        public const string RPC_INI_DELETE_POLICY_SETTING = "DeletePolicy";

        public const string RPC_NOPOLICY = "nopolicy";

        public const string RPC_USER_NOTNOW = "NotNow";
        public const string RPC_USER_DISABLECONFIGUREPROMPTWINDOW = "DisableConfigurePromptWindow";

        public const string RPC_INI_SET_SWL = "SaveWinCred";
        public const string RPC_INI_CODECVIEWERLAUNCH = "CodecViewerLaunch";
        public const string RPC_INI_CODEC_VIEWERLAUNCH_SWITCH = "CodecViewerLaunchSwitch";
        public const string RPC_USER_FTD = "FreeTrailDays";

        public const string RPC_Host_BESTPROXYCOUNT = "HostBestProxyCount";
        /// <summary>
        /// HostBestProxy, HostBestProxyCount and HostSecondBestProxy are three separate keys, so a
        /// reader that needs all of them must fetch each by its own name.
        /// </summary>
        public const string RPC_Host_SECOND_BESTPROXY = "HostSecondBestProxy";

        public const string RPC_Host_SET_PROFILENAME = "ProfileName";
        public const string RPC_INI_OS_VERSION = "OSInfo";

        public const string RPC_INI_SET_RS = "ReceiveSound";

        #endregion Multi use variables

        #region Miscellaneous

        /// <summary>
        /// The Connection window height & width
        /// </summary>
        public const int RPC_ACTUALWIDTH = 822;

        /// <summary>
        /// Pairs with RPC_ACTUALWIDTH of 822 to give an 822 by 582 window size. Both are int, which
        /// matches the integer pixel values that Windows Forms Size takes.
        /// </summary>
        public const int RPC_ACTUALHEIGHT = 582;

        /// <summary>
        /// Timer events keys
        /// </summary>
        public const string RPC_INI_GET_DATEVALUE = "DateValue";

        public const string RPC_INI_PERSONALKEY = "SetPersonalKey";

        /// <summary>
        /// Same text as RPC_INI_CONNECT_BUTTON_CLICK_TIME, so either name addresses one entry.
        /// </summary>
        public const string RPC_INI_GET_CONNECTVALUE = "ConnectButtonClickTime";

        /// <summary>
        /// Each of these trigger-time keys is distinct, so the stored time for one timer event
        /// never overwrites another's.
        /// </summary>
        public const string RPC_INI_GROUPAPI_TRIGGER_TIME = "GroupApiTriggerTime";
        public const string RPC_INI_SCHEDULERAPI_TRIGGER_TIME = "SchedulerApiTriggerTime";
        public const string RPC_INI_PUBLIC_IP_API_TRIGGER_TIME = "PublicIPApiTriggerTime";
        public const string RPC_INI_USER_INFO_API_TRIGGER_TIME = "UserInfoApiTriggerTime";
        public const string RPC_INI_POLICY_API_TRIGGER_TIME = "PolicyTriggerTime";
        public const string RPC_INI_PROXY_DETECT_TRIGGER_TIME = "ProxyDetectTriggerTime";

        //GroupNames
        public const string MyComputersName = "My Computers";
        /// <summary>
        /// MyComputersName and MyComputerName differ by a single letter. They are separate labels,
        /// and swapping them changes which group text is matched or shown.
        /// </summary>
        public const string MyComputerName = "My Computer";
        public const string REMOTEPCREGULARHOST = "RemotePC RegularHost";
        /// <summary>
        /// REMOTEPCDESKTOPVIEWER and REMOTEDESKTOPVIEWER hold identical text, so both compare equal
        /// to the same input.
        /// </summary>
        public const string REMOTEPCDESKTOPVIEWER = "RemoteDesktop Viewer";
        public const string REMOTEPC = "RemotePC";
        public const string REMOTEPCVIWER = "RemotePC Viewer";
        public const string REMOTEPCHOST = "RemotePC Host";
        public const string MIRRORHOST = "Mirror Remote Access";
        public const string REMOTEDESKTOP = "RemoteDesktop";
        public const string REMOTEDESKTOPVIEWER = "RemoteDesktop Viewer";
        public const string REMOTEDESKTOPHOST = "RemoteDesktop Host";
        public const string RecentlyAccessed = "Recently Accessed";
        //End GroupNames

        public const string RPC_PLAN_DESC = "plan_desc";
        //FTAllowed
        public const string RPC_FT_ALLOWED = "FTAllowed";

        /// <summary>
        /// BHS
        /// </summary>
        public const string RPC_BHS = "BHS";

        /// <summary>
        /// BRI
        /// </summary>
        public const string RPC_BRI = "BRI";

        /// <summary>
        /// Remote Reboot
        /// </summary>
        public const string RPC_REBOOT = "RemoteReboot";

        /// <summary>
        /// Hide Tray
        /// </summary>
        public const string Hide_Tray = "hide_tray";

        /// <summary>
        /// RemotePrint
        /// </summary>
        public const string RPC_PRINT = "remote_print";

        /// <summary>
        /// DeleteComputer
        /// </summary>
        public const string RPC_DELETE_COMPUTER = "delete_computer";

        /// <summary>
        /// Is admin flag from login response
        /// </summary>
        public const string RPC_IS_ADMIN = "is_admin";

        /// <summary>
        /// Key for getting sso flag from login response
        /// </summary>
        public const string RPC_SSO_FLAG = "sso_flag";

        /// <summary>
        /// Key for getting company preference from login response
        /// </summary>
        public const string RPC_COMP_PREFERENCE = "comp_pref";

        /// <summary>
        /// For getting 2 fa status from login response / user info API
        /// </summary>
        public const string RPC_2FA_ENABLE = "2fa_enabled";

        public const string RPC_ACCOUNT_OPTION = "Account_Option";
        public const string RPC_ACCOUNT_TYPE = "Account_type";

        /// <summary>
        /// Key For  Deep Integration
        /// </summary>
        public const string RPC_DEEP = "DeepIntegration";

        public const string RPC_ZIP_LAUNCH = "zip_launch";

        /// <summary>
        /// Right Click Connect Mode
        /// </summary>
        public const string LAN_CONNECTION = "GO_LAN";

        /// <summary>
        /// The two right-click connect modes are distinct upper-case tokens, and comparisons
        /// against them use exact text.
        /// </summary>
        public const string TCP_CONNECTION = "GO_TCP";

        public const string No_Internet_Move_Message = "No network. Please check your connection.";
        public const string ComputerMoveResponse = "Computers moved successful";
        public const string DisplaySingleComputerMoveMessage = "Computer has been moved";
        public const string DisplayMultiComputerMoveMessage = "Computers have been moved";

        /// <summary>
        /// The built-in group identifiers are negative numbers held as strings, so they are
        /// compared as text. "-1" matches DefaultGroupInfo, but an int -1 must be converted to a
        /// string first.
        /// </summary>
        public const string DefaultGroupInfo = "-1";
        public const string RecentlyAccessedGroupInfo = "-2";
        public const string ShareComputerGroupInfo = "-3";

        /// <summary>
        /// User culture info
        /// </summary>
        public const string RPC_CULTURE_INFO = "CultureInfo";

        /// <summary>
        /// User profile info
        /// </summary>
        public const string RPC_USER_PROFILE = "UserProfile";

        /// <summary>
        /// Check for viewer service version
        /// </summary>
        public const string RPC_PRODUCTION = "ProductVersion";

        public const string RD_PRODUCTION = "ProductDisplayVersion";

        /// <summary>
        /// The production version
        /// </summary>
        public const string RPC_INI_PRODUCT_VERSION = "ProductNewVersion";

        /// <summary>
        /// The production release date
        /// </summary>
        public const string RPC_INI_RELEASE_DATE = "ReleaseDate";

        /// <summary>
        /// Pipe text
        /// </summary>
        public const string RPC_PIPE = "Pipe";

        /// <summary>
        /// Silent Update
        /// </summary>
        public const string RPC_SILENTUPDATE = "SilentUpdate";

        /// <summary>
        /// Install Type
        /// </summary>
        public const string RPC_64BIT = "Is64Bit";

        /// <summary>
        /// Auto Update Configure
        /// </summary>
        public const string RPC_AUTOUPDATE_CONFIGURE = "AutoUpdateConfigure";

        /// <summary>
        /// Fresh Install
        /// </summary>
        public const string RPC_FRESH_INSTALL = "FreshInstall";

        /// <summary>
        /// Auto Update Run
        /// </summary>
        public const string RPC_UPDATERUN = "UpdateRun";

        /// <summary>
        /// Override Silent install - used only for setup.exe
        /// </summary>
        public const string RPC_OVERRIDINSTALL = "OverrideInstall";

        /// <summary>
        /// Logoff-Shutdown keys
        /// </summary>
        public const string RPC_LOGOFF_SHUTDOWN = "Logoff-Shutdown";

        /// <summary>
        /// UIState Opend
        /// </summary>
        public const string RPC_UI_OPENEDSTATE = "UIOpenedState";

        /// <summary>
        /// To check shortcut Launch
        /// </summary>
        public const string RPC_LANCH_FROM_SHORTCUT = "ShortcutLaunch";

        /// <summary>
        /// ShortCutProxyTopic and ShortCutMachineID also appear, with identical text, as
        /// RPC_INI_SHORTUCT_PROXY_TOPIC and RPC_INI_SHORTUCT_MACID. Each pair therefore addresses
        /// one entry.
        /// </summary>
        public const string RPC_SHORTCUT_PROXYTOPIC = "ShortCutProxyTopic";

        public const string RPC_SHORTCUT_HOST = "ShortCutHost";
        public const string RPC_SHORTCUT_MACID = "ShortCutMachineID";

        public const string RPC_SHORTCUT_CONNECTION = "ShortcutConnection";

        /// <summary>
        /// To check viewer service is launched from client
        /// </summary>
        public const string RPC_LANCH_FROM_VIEWER_SERVICE = "LaunchFromViewerService";

        /// <summary>
        /// To check if ui is launched after system restart
        /// </summary>
        public const string RPC_UILANCHED_AFTER_SYSTEMRESTART = "UILaunchedAfterSystemRestart";

        /// <summary>
        /// To check if invalid token popup is shown or not
        /// </summary>
        public const string RPC_SHOW_INVALID_TOKENPOPUP = "ShowInvalidTokenPopup";

        /// <summary>
        /// show UI
        /// </summary>
        public const string RPC_SHOW_UI = "showUI";

        #endregion Miscellaneous

        #region WebServer Params

        //Pipe Names
        public const string ID = "ID";

        /// <summary>
        /// VIEWER_AT and AT repeat the text of RPC_INI_VIEWER_ACCESSTOKEN and RPC_INI_AT, so the
        /// pipe names and the INI keys line up while remaining separate constants.
        /// </summary>
        public const string VIEWER_AT = "ViewerAT";
        public const string AT = "AT";
        public const string MAX_HOST_COUNT = "MaxHostCount";
        public const string BROKER = "Broker";
        public const string WB = "WB";
        public const string TRUSTED_TOKEN = "TrustedToken";
        public const string IP = "IP";

        //local ip address used by RDV
        public const string RPC_SYSTEM_CURRENT_LOCAL_IP = "HostLocalIP";

        public const string APPPASSWORD = "AppPassword";
        public const string SERIALNUMBER = "SerialNumber";
        public const string EVENTPREFIX = "EventPrefix";
        public const string RPC_INSTAL = "Install";
        public const string RPC_INSTAL_VALUE = "value";
        public const string RPC_LAUNCHFROMWEB = "LaunchFromWeb";

        public const string RPC_AUTHENTICATION = "TRUSTED_2FA";

        public const string RPC_AESKey256 = "<AES_256_KEY_PLACEHOLDER>"; //Shared with BE to decode the password got from the connection message

        public const string RPC_INI_BROKER1 = "broker1.service.example";

        #endregion WebServer Params

        #region Shortcut Params

        public const string RPC_INI_SHORTCUT_CONNECTION_EVENT_READY = "ShortcutConnectioneventReady";
        public const string RPC_INI_SHORTCUT_CONNECTION_TYPE = "ShortcutConnectionType";
        public const string RPC_INI_SHORTUCT_MACID = "ShortCutMachineID";
        public const string RPC_INI_SHORTUCT_MACHINE_PROFILE = "ShortCutMachineProfile";
        public const string RPC_INI_SHORTUCT_PROXY_TOPIC = "ShortCutProxyTopic";
        public const string RPC_INI_SHORTUCT_HANDLE = "ShortCutHandle";
        public const string RPC_INI_SHORTUCT_RES_SCH_ID = "ShortCutResourceSchedulerID";
        #endregion Shortcut Params

        #region Websocket URL

        /// <summary>
        /// A composite format string for string.Format with four slots: {0} is the server host, {1}
        /// the username, {2} the token and {3} the machine id, which gets _S appended.
        /// string.Format inserts each argument verbatim, so a username or token containing &amp; or
        /// = has to be URL-escaped first or it would split the query. The restart template below
        /// differs only in its _RWS suffix, which keeps the two connections' machine ids distinct.
        /// </summary>
        public const string RPC_WEBSOCKET_URL = "wss://{0}/proxy/remotehosts?username={1}&action=connect&token={2}&machine_id={3}_S&gzip_output=yes";

        //Used for RemoteListing Restart
        public const string RPC_RESTART_WEBSOCKET_URL = "wss://{0}/proxy/remotehosts?username={1}&action=connect&token={2}&machine_id={3}_RWS&gzip_output=yes";

        #endregion Websocket URL

        #region IP_CONTROL Params

        public const string RPC_INI_IP_CONTROL_STRING = "APP_REMOTE_ACCESS_IP_CONTROL";

        #endregion IP_CONTROL Params

        #region FT Enhancements

        public const string RPC_FT_PK = "FTKP";
        public const string RPC_FT_WAU = "FTWAU";
        public const string RPC_FT_WAP = "FTWAP";
        public const string RPC_FT_CONNECT = "FTConnect";
        public const string RPC_FT_IS_ALLOWEDUSER = "IsAllowedUser";

        #endregion FT Enhancements
        #region Compact View Ui

        /// <summary>
        /// Row heights step in units of 35: 70 is 2 × 35 and 105 is 3 × 35. Changing the base
        /// height means changing all three values together.
        /// </summary>
        public const int NormalGridHeight = 35;
        public const int DoubleGridHeight = 70;
        public const int TripleGridHeight = 105;
        public const int TREEVIEW_BORDER_MARGIN = 0;
        public const int TREEVIEW_SCROLLBAR_WIDTH = 8;
        public const int MAINUI_BORDER_WIDTH = 16;
        /// <summary>
        /// These widths are doubles, not ints. At 780, the style switch width is larger than both
        /// the compact width of 150 and the normal width of 354.
        /// </summary>
        public const double CONNECT_BUTTON_COMPACT_WIDTH = 150.0;
        public const double CONNECT_BUTTON_NORMAL_WIDTH = 354.0;
        public const double CONNECT_BUTTON_STYLE_SWITCH_WIDTH = 780.0;


        #endregion Compact View  UI
        #region ToastWindow
        public const double ToastPopupWidth = 370.0;
        public const double ToastPopupWhiteBoardHeight = 328.0;
        #endregion ToastWindow
        #region WhiteBoard window width height
        /// <summary>
        /// The whiteboard window is 340 wide by 228 tall. These are separate from the toast popup's
        /// 370 width and 328 whiteboard height, so resizing one does not resize the other.
        /// </summary>
        public const double WhiteBoardHeight = 228.0;
        public const double WhiteBoardWidth = 340.0;
        #endregion WhiteBoard
        #region OS Recognision
        /// <summary>
        /// The OS codes are not in numeric order: Windows 1, Mac 2, Android 4, IOS 5, Linux 6, Web
        /// 7. No constant takes 3, so a code of 3 matches none of them and falls to whatever
        /// default branch a switch has.
        /// </summary>
        public const int Windows = 1;
        public const int Mac = 2;
        public const int Linux = 6;
        public const int Android = 4;
        public const int IOS = 5;
        public const int Web = 7;
        #endregion OS Recognition
        #region Online Offline state
        /// <summary>
        /// These carry the same values as RPC_IS_ONLINE, RPC_IS_INSESSION and RPC_IS_OFFLINE, so
        /// the two sets compare equal. RPC_IS_OFFLINE_NOTLOGGGEDIN (3) and RPC_IS_SINGEDIN (4) have
        /// no counterpart here.
        /// </summary>
        public const int Online = 1;
        public const int Insession = 2;
        public const int Offline = 0;
        #endregion Online Offline state
        #region Minimum version of host who support RPC scheduler

        /// <summary>
        /// Minimum host build numbers are held as ints for numeric comparison. A Windows host
        /// reporting 7690 passes the 7689 compact-view minimum but not the 7691 scheduler minimum.
        /// Each OS has its own minimum, so the check must pick the constant that matches the host's
        /// OS code.
        /// </summary>
        public const int WindowsHostCompactUIVersion = 7689;
        public const int WindowsHostSchedulerVersion = 7691;
        public const int MacHostSchedulerVersion = 7738;
        public const int LinuxHostSchedulerVersion = 5102;

        #endregion Minimum version of host who support RPC scheduler
        #region RPC Performance

        #region Performance Settings Ini key
        public const string RPC_INI_SEAPERFORMANCE = @"SeaPerformance";

        /// <summary>
        /// One command-line string of space-separated key=value pairs. A program that splits it on
        /// spaces sees each pair as its own argument.
        /// </summary>
        public const string PERFORMANCE_RPCPERFVIEWER_CMD = "integrationMode=true xPos=50 yPos=500  integrationLevel=1";

        #endregion Performance Settings Ini key


        #region DeepIntegration

        /// <summary>
        /// An int, so it compares numerically against a host build number in the same way as the
        /// scheduler minimums.
        /// </summary>
        public const int PERFORMANCE_DEEPINTEGRATION_WIN_VERSIONSUPPORT = 7665;

        public const string PERFORMANCE_DEEPINTEGRATION_WIN_PERFVEIWERVERSION = "1.0.282.0";

        #endregion DeepIntegration
        public const string PERFORMANCE_ProductDisplayName = "RemotePC Performance";

        public const string PERFORMANCE_HostText = "Host";

        public const string PERFORMANCE_ViewerText = "Viewer";

        public const string CodecProductName = "RemotePCCodec";

        #endregion RPC Performance
        #region session_multiple

        public const string RPC_SESSION_MULTIPLE_CONN = "multiple_conn";
        public const string RPC_SESSION_COUNT = "count";
        public const string RPC_SESSION_MACHINE_LIST = "machine_list";
        public const string RPC_SESSION_CLOSE_LIST = "SessionCloseList";
        public const string RPC_CONCURRENT_REMOTE_SESSIONS = "concurrent_remote_sessions";
        /// <summary>
        /// RPC_REMOTE_REBOOT has the same text as RPC_REBOOT, RemoteReboot, so either one matches
        /// the same key.
        /// </summary>
        public const string RPC_REMOTE_REBOOT = "RemoteReboot";
        public const string RPC_SESSION_RECORDING = "session_recording";
        public const string RPC_VIDEO_CHAT_PRESESSIONN = "video_chat_presession";
        public const string RPC_INSESSION_INDICATOR = "in-session_indicator";
        public const string RPC_REMOTE_SOUND = "ResumeSound";
        #endregion session_multiple

        #region Websocket Response key

        /// <summary>
        /// host_details is a suffix of incremental_host_details. A dispatcher must therefore match
        /// whole keys rather than test with Contains or EndsWith, or an incremental message would
        /// be taken for a full refresh.
        /// </summary>
        public const string RPC_WEBSOCKET_INCREMENTAL_REFRESH = "incremental_host_details";

        public const string RPC_WEBSOCKET_FULL_REFRESH = "host_details";
        public const string RPC_WEBSOCKET_CANCEL_INFO = "cancel_info";
        public const string RPC_WEBSOCKET_PWD_INFO = "pwd_info";
        public const string RPC_WEBSOCKET_MACHINE_REMOVED = "machineremoved";
        public const string RPC_WEBSOCKET_MACHINE_CONNECT = "connect";
        public const string RPC_WEBSOCKET_BEST_PROXY = "bestproxy";
        public const string RPC_WEBSOCKET_UPGRADE_INFO = "upgrade_info";
        /// <summary>
        /// upgrade is a prefix of upgrade_info, so a StartsWith test would confuse the two; only
        /// exact matching keeps them apart.
        /// </summary>
        public const string RPC_WEBSOCKET_UPGRADE = "upgrade";
        public const string RPC_WEBSOCKET_UPDATE_USER_SETTINGS = "update_user_settings";
        public const string RPC_WEBSOCKET_UPDATE_USER_COMPUTR_SETTINGS = "update_user_computer_settings";
        public const string RPC_WEBSOCKET_UPDATE_ACCOUNT_STATUS = "update_account_status";

        public const string RPC_WEBSOCKET_UPDATE_BRIVEDOR360_DETAILS = "update_brivedor360_details";

        public const string RPC_WEBSOCKET_WOL_DETAILS = "woldetails";
        /// <summary>
        /// Same text as RPC_INI_UPDATED_GROUP_DETAILS, so message handling and INI storage use one
        /// spelling.
        /// </summary>
        public const string RPC_WEBSOCKET_UPDATE_GROUP_DETAILS = "update_group_details";
        public const string RPC_WEBSOCKET_UPDATE_BROKER_SERVER_DETAILS = "update_broker_server_details";
        public const string RPC_WEBSOCKET_FILEVAULT_ERROR = "filevaulterror";
        public const string RPC_WEBSOCKET_ERROR_REPORT = "errorreport";

        public const string RPC_WEBSOCKET_APP_REMOTE_ACCESS_IP_CONTROL = "app_remote_access_ip_control";

        /// <summary>
        /// UserComputerSetting is PascalCase and singular, distinct from the websocket key
        /// update_user_computer_settings.
        /// </summary>
        public const string RPC_USER_COMPUTER_SETTINGS_JSON = "UserComputerSetting";

        public const string RPC_WEBSOCKET_GET_HOST_LOGGED_IN_STATE = "get_logged_in_state";
        /// <summary>
        /// current_hostlogin_state ends with hostlogin_state, the value of
        /// RPC_WEBSOCKET_HOST_LOGGED_IN_STATE, so suffix tests would mix the two up.
        /// </summary>
        public const string RPC_WEBSOCKET_CURRENT_HOST_LOGGED_IN_STATE = "current_hostlogin_state";

        public const string RPC_WEBSOCKET_HOST_LOGGED_IN_STATE = "hostlogin_state";

        //Deployment
        public const string RPC_DELETE_POLICY_SETTINGS = "DELETE_POLICY_SETTINGS";

        /// <summary>
        /// The deployment policy keys are upper-case, unlike the snake_case websocket keys. Ordinal
        /// comparisons between the two sets never match.
        /// </summary>
        public const string RPC_UPDATE_POLICY_SETTINGS = "UPDATE_POLICY_SETTINGS";
        public const string RPC_UPDATE_POLICY_SETTING_COMPUTERS = "UPDATE_POLICY_SETTING_COMPUTERS";

        public const string RPC_SCH_ENABLED = "SchedulerEnabled";

        public const string RPC_WEBSOCKET_UPDATE_SCHEDULE_ACCESS_DETAILS = "update_schedule_access_details";
        public const string RPC_WEBSOCKET_UPDATE_SCHEDULE_ACCESS_TIMEZONE = "update_schedule_access_timezone";
        /// <summary>
        /// The three schedule-access keys share the prefix update_schedule_access_ and differ only
        /// in their last word. A prefix test on the shared part matches all three, so exact
        /// matching is needed.
        /// </summary>
        public const string RPC_WEBSOCKET_UPDATE_SCHEDULE_ACCESS_CLIENT = "update_schedule_access_client";

        /// <summary>
        /// The add, update and delete names for resources and schedules all follow a verb_noun
        /// pattern. The six strings are all distinct.
        /// </summary>
        public const string ADD_RESOURCE = "add_resource";
        public const string UPDATE_RESOURCE = "update_resource";
        public const string DELETE_RESOURCE = "delete_resource";

        public const string ADD_SCHEDULE = "add_schedule";
        public const string UPDATE_SCHEDULE = "update_schedule";
        public const string DELETE_SCHEDULE = "delete_schedule";

        /// <summary>
        /// Ends in an underscore, so it serves as a prefix that a suffix is appended to. For
        /// example, appending 42 gives PreviousConnectionPoolHost_42.
        /// </summary>
        public const string SCHEDULER_PREVIOUS_CONNECTION_POOL_HOST = "PreviousConnectionPoolHost_";

        public const string SCHEDULER_TIME_ZONE_OFF_SET = "SchedulerUserTimeZoneOffSet";

        #endregion Websocket Response key
        #region WebSocket Backup Response Key
        public const string RPC_BACKUP_CLOUD_ID = "cloud_backup_id";

        public const string RPC_BACKUP_PLAN_ACTIVATED = "Backup_Plan_Activated";

        public const string RPC_BACKUP_USER_REGISTERED = "Backup_User_Registered";

        public const string RPC_PARENT_PT = "Parent_pt";
        #endregion
        #region Json Response Key
        public const string RPC_DC_STRING = "dc_string";

        public const string RPC_ANALYTICS_STRING = "analytics";

        public const string RPC_LOGOUT_REQUIRED = "LogoutRequired";

        public const string RPC_GROUPS = "Groups";
        /// <summary>
        /// All Comps and Selected Comps contain spaces that must be kept when matching.
        /// </summary>
        public const string RPC_ALL_COMPUTERS = "All Comps";
        public const string RPC_SELECTED_COMPUTERS = "Selected Comps";

        public const string RPC_ENTERPRISE = "enterprise";

        public const string RPC_CV = "cv";

        public const string RPC_SUBUSER = "SubUser";

        /// <summary>
        /// Role names differ in casing and spacing: Paid User contains a space while the others are
        /// single words. Exact text matching is required.
        /// </summary>
        public const string RPC_SUPERADMIN = "SuperAdmin";
        public const string RPC_USER = "User";
        public const string RPC_SUBADMIN = "SubAdmin";
        public const string RPC_ENTERPRISEUSER = "EntepriseUser";
        public const string RPC_GROUPSUBADMIN = "GroupSubAdmin";
        public const string RPC_FREE_SUBUSER = "FreeSubUser";
        public const string RPC_PAID_USER = "Paid User";

        /// <summary>
        /// RPC_YES
        /// </summary>
        public const string RPC_YES = "yes";

        //RTS1

        public const string RPC_IP_BLOCKED = "ipblocked";

        //CFG1

        public const string RPC_BUILD_TYPE = "RPCType";

        //UCD1 User config data.
        public const string RPC_IS_SSO_USER = "IsSSOuser";

        public const string RPC_LOCAL_PRINTERS = "LP";

        /// <summary>
        /// hideTray and Hide_Tray (hide_tray) differ only in style, yet they are different strings
        /// that address different entries.
        /// </summary>
        public const string RPC_INI_SET_HIDETRAY = "hideTray";

        /// <summary>
        /// Cosmetics effects on host PC during incoming remote sessions.
        /// </summary>
        public const string RPC_Host_BLOCK_REMOTE_INPUT = "block_remote_input";
        public const string RPC_LOCK_ON_SESSION_END = "lock_on_session_end";
        /// <summary>
        /// bhs_deploy_insession and bhs_deployment share the prefix bhs_deploy, so a StartsWith
        /// test on that prefix would match both.
        /// </summary>
        public const string RPC_INI_BHS_DEPLOY_INSESSION = "bhs_deploy_insession";
        public const string RPC_INI_BHS_DEPLOYMENT = "bhs_deployment";
        public const string RPC_INI_IDLE_TIMEOUT_MINUTES = "idle_timeout_minutes";
        public const string RPC_INI_IDLE_TIMEOUT_STATUS = "Idle_timeout_status";
        public const string RPC_INI_REMOTE_SOUND = "rs_deployment";

        /// <summary>
        /// Deployment
        /// </summary>
        public const string RPC_DEPLOYMENT_CP = "cp_deployment";
        public const string RPC_DEPLOYMENT_ID = "deployment_id";
        public const string RPC_DEPLOYMENT_NAME = "deployment_name";
        public const string RPC_DEPLOYMENT_COMPUTER_NAME_TYPE = "computer_name_type";
        public const string RPC_DEPLOYMENT_CREATED_DATE = "created_date";
        public const string RPC_DEPLOYMENT_GROUP_NAME = "team_name";
        /// <summary>
        /// The deployment keys are snake_case except defaultDeploymentPackage, which is camelCase.
        /// Each must be matched exactly as written.
        /// </summary>
        public const string RPC_DEPLOYMENT_ISDEFAULT = "defaultDeploymentPackage";

        /// <summary>
        /// file_transfer again, equal to RPC_HOST_STATE_OP_FT.
        /// </summary>
        public const string RPC_DEPLOYMENT_FT = "file_transfer";
        public const string RPC_DEPLOYMENT_LOCK_ON_SESSION_END = "ls_deployment";
        public const string RPC_DEPLOYMENT_BRI = "bri_deployment";

        public const string RPC_DEPLOYMENT_POLICY_CREATED_DATE = "policy_created_date";
        public const string RPC_DEPLOYMENT_POLICY_MODIFIED_DATE = "policy_modified_date";
        public const string RPC_DEPLOYMENT_POLICY_DESCRIPTION = "policy_description";
        public const string RPC_DEPLOYMENT_POLICY_NAME = "policy_name";
        public const string RPC_DEPLOYMENT_POLICY_UNIQUE_ID = "policy_unique_id";

        public const string RPC_FLAG12 = "Flag12";
        public const string RPC_FLAG8 = "Flag8";
        public const string RPC_FLAG7 = "flag7";

        /// <summary>
        /// DesktopInfo
        /// </summary>
        public const string RPC_GROUP_INFO = "group_info";

        //UCD2 User config data.
        public const string RPC_GROUP_INFO_BROADCAST_MESSAGE = "GroupInfo Broadcast";

        public const string RPC_SHOW_CONFIGURE_BUTTON_FORCEFULLY = "ShowConfigureButtonForcefully";

        public const string RPC_LATEST_CONNECTION = "LatestConnection";

        public const string RPC_IS_LOCALPROXY_AUTOMATED = "Is_LocalProxy_Automated";

        /// <summary>
        /// 120 * 100 evaluates to 12000 at compile time. The unit is decided by whatever receives
        /// the value.
        /// </summary>
        public const int EMAILALERTSHTTPTIMEOUT = 120 * 100;
        public const string SUPPORT_MAIL_ID = "support@mail.example";

        public const string RPC_REMOVE_HOST = "Remove Host";
        public const string RPC_PRETATION = "pretation";
        public const string RPC_CIRTEMMYSK = "cirtemmysk";
        public const string RPC_DEESV = "deesv";
        /// <summary>
        /// Windows here is a string, unlike the int OS code Windows = 1. The two constants have
        /// different types and cannot be compared directly.
        /// </summary>
        public const string RPC_WINDOWS = "Windows";
        /// <summary>
        /// "RPC" does not start with "RD", and "RD" does not start with "RPC". A StartsWith test
        /// against either prefix therefore identifies just one of them.
        /// </summary>
        public const string REMOTEPCPREFIX = "RPC";
        public const string REMOTEDESKTOPPREFIX = "RD";


        #endregion
    }

    #endregion Class Declaration
}
