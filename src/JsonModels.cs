/*
 * Plain data classes that JSON replies are deserialized into. Nested classes mirror nested
 * objects, so a version arrives as HelpDeskVersionDetails.message.versionNumber and a result text
 * as Flag7Result.message.message.
 */
using System.Collections.Generic;

namespace RPCDownloader
{
    // Shapes of the JSON that MainWindow reads; member names are the JSON keys.
    public class Cloudbackup
    {
        public string status { get; set; }
        public string group_name { get; set; }
        public string deployment_token { get; set; }
    }

    public class Flag7Message
    {
        public string message { get; set; }
    }

    public class Flag7Result
    {
        public int code { get; set; }
        public Flag7Message message { get; set; }
    }

    public class ErrorResponse
    {
        public int code { get; set; }
        /// <summary>
        /// Each error is a free-form string dictionary, so its keys can differ from one error to
        /// the next.
        /// </summary>
        public List<Dictionary<string, string>> errors { get; set; }
    }

    public class RootObjectError
    {
        public string description { get; set; }
    }

    public class RootObject
    {
        public List<RootObjectError> errors { get; set; }
    }

    public class VersionDetails
    {
        public string versionNumber { get; set; }
    }

    public class HelpDeskVersionDetails
    {
        public VersionDetails message { get; set; }
    }
}
