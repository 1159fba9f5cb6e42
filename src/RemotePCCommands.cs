/*
 * Holds the fixed text names of commands and status messages as public string constants, with no
 * logic or state of its own. Code that matches or sends one of these names depends on the exact
 * value, not the field name. Editing a value therefore changes what is matched, while renaming a
 * field does not.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Timers;
using System.Management;
using System.Windows.Resources;
using System.Web.UI;

namespace RPCDownloader
{
    public class RemotePCCommands
    {
        public const string START_HOST = "startHost";
        public const string START_VIEWER = "startViewer";
        public const string HOST_NOT_READY = "hostNotReady";

        public const string START_CHAT_SERVER = "startChatServer";
        public const string START_CHAT_CLIENT = "startChatClient";
        public const string START_FTU_SERVER = "startFTUServer";
        public const string START_FTU_CLIENT = "startFTUClient";
        public const string RESTART_HOST = "restartHost";
        public const string GET_HOST_FEATURES = "getHostFeatures";
        public const string HOST_FEATURES = "hostFeatures";
        public const string AUTHENTICATE_HOST_RESPONSE = "authenticateHostResponse";
        public const string HOST_DETAIL_UPDATE = "hostDetailUpdate";
        public const string CLOSE_FTU_SERVER = "closeFTUServer";
        public const string BROKER_NOT_READY = "brokerNotReady";
        public const string CODEC_VIEWER_EXIT = "codecViewerExit";
        /// <summary>
        /// The value is "passSessionId", which lacks the word Log that appears in the field name.
        /// Text comparisons see only the value.
        /// </summary>
        public const string PASS_LOG_SESSION_ID = "passSessionId";
        public const string REQUEST_PERMISSION_NEEDED = "requestPermissionNeeded";
        public const string FTU_LOGOFF_RESPONSE = "ftuLogOffResponse";
        public const string UPLOAD_HOST_LOG = "uploadHostLog";
        public const string INVALID_TOKEN = "invalidToken";
        public const string CODEC_HOST_EXIT = "codecHostExit";

        /// <summary>
        /// The first value is "hostNotReadyFileTransfer", longer than its field name. Both of these
        /// values extend the plain HOST_NOT_READY text with a suffix.
        /// </summary>
        public const string HOST_NOT_READY_FTU = "hostNotReadyFileTransfer";
        public const string HOST_NOT_READY_CHAT = "hostNotReadyChat";

        public const string USER_WEB_SETTING_CHANGE = "userWebSettingChange";
        public const string FTU_POLICY_RESPONSE = "ftuPolicyResponse";
        public const string WHITEBOARD_START_STOP = "whiteBoardStartStop";
        public const string VIEWER_PING_RESULT = "viewerPingResult";
    }


}
