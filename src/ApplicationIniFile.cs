/*
 * The one shared IniFile for Path.INI beside the executable, the file from which App reads the
 * data path.
 */
namespace RPCDownloader
{
    class ApplicationIniFile : IniFile
    {
        private static object _lockApplicationIniFileObject = new object();
        private static ApplicationIniFile instance = null;

        private ApplicationIniFile() : base("Path.INI")
        {
        }

        public static ApplicationIniFile GetInstance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lockApplicationIniFileObject)
                    {
                        if (instance == null)
                        {
                            instance = new ApplicationIniFile();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
