/*
 * Turns a product edition plus a kind of item into the concrete string the rest of the program
 * uses: executable names, install folder names, service names and download or web API addresses.
 * One shared instance holds four dictionaries keyed by (ProductTypeEnum, item enum) tuples.
 * Initializemappings fills them and the Get methods read them. Each Get method pairs the caller's
 * item kind with the edition held in ProductInfo.ProductType at the moment of the call, so the
 * same call can give different strings if that value changes. Initializemappings must run before
 * the lookups are useful: until then every dictionary is empty and every Get method returns an
 * empty string.
 */
using System;
using System.Collections.Generic;

namespace RPCDownloader
{
    /// <summary>
    /// The class declares no constructor, so the compiler supplies a public parameterless one.
    /// Other code in the assembly can therefore create separate instances with their own empty
    /// tables, apart from the one handed out by GetInstance.
    /// </summary>
    class SetupProductTypeMapping
    {
        /// <summary>
        /// Taken only while the shared instance is being created. It does not guard the
        /// dictionaries, Initializemappings or the Get methods.
        /// </summary>
        private static object _lockSetupProductTypeMappingObject = new object();
        /// <summary>
        /// Stays null until GetInstance is first read. After that it holds the one shared object,
        /// and no shown code resets it.
        /// </summary>
        private static SetupProductTypeMapping instance = null;
        /// <summary>
        /// This is a property, so callers write SetupProductTypeMapping.GetInstance without
        /// parentheses. Reading it only creates the object; the tables stay empty until someone
        /// calls Initializemappings on it.
        /// </summary>
        public static SetupProductTypeMapping GetInstance
        {
            get
            {
                // Fast path: once the instance exists, later reads return it without taking the
                // lock.
                if (instance == null)
                {
                    lock (_lockSetupProductTypeMappingObject)
                    {
                        // Second check inside the lock. Two threads can both pass the outer check;
                        // the first to get the lock creates the object, and the second finds it
                        // already set, so only one instance is built.
                        if (instance == null)
                        {
                            instance = new SetupProductTypeMapping();
                        }
                    }
                }

                // Every caller gets the same object, and so shares the same four tables.
                return instance;
            }
        }
        /// <summary>
        /// Tuple overrides Equals and GetHashCode to compare its components, so a fresh tuple built
        /// inside a Get method finds an entry stored under an equal tuple. These fields are public
        /// and start empty. Initializemappings assigns new dictionary objects to them rather than
        /// adding to the existing ones.
        /// </summary>
        public Dictionary<Tuple<ProductTypeEnum, ExeNameEnum>, string> ExeNameMapping = new Dictionary<Tuple<ProductTypeEnum, ExeNameEnum>, string>();
        /// <summary>
        /// Keyed by SetupTypeEnum and read through GetFolderFileName.
        /// </summary>
        public Dictionary<Tuple<ProductTypeEnum, SetupTypeEnum>, string> FolderNameMapping = new Dictionary<Tuple<ProductTypeEnum, SetupTypeEnum>, string>();
        /// <summary>
        /// Read through GetServiceName; keyed by ServiceNameEnum.
        /// </summary>
        public Dictionary<Tuple<ProductTypeEnum, ServiceNameEnum>, string> ServiceNameMapping = new Dictionary<Tuple<ProductTypeEnum, ServiceNameEnum>, string>();
        /// <summary>
        /// Read through GetWebUrl. It holds both file download addresses and web API endpoints
        /// under one WebUrlEnum key space.
        /// </summary>
        public Dictionary<Tuple<ProductTypeEnum, WebUrlEnum>, string> APIUrlMapping = new Dictionary<Tuple<ProductTypeEnum, WebUrlEnum>, string>();

        /// <summary>
        /// Rebuilds all four tables from literals, in this order: exe names, folder names, service
        /// names, web addresses. Each dictionary is fully built before it is assigned. The
        /// collection initializer calls Add, and Add throws ArgumentException on a duplicate key.
        /// If any Add throws, the dictionary being built is discarded, its field keeps its old
        /// contents, and the tables later in the order are not rebuilt either. Calling the method
        /// again produces the same contents.
        /// </summary>
        public void Initializemappings()
        {
            // Any exception from building the tables lands in the catch below. The method itself
            // never throws to its caller.
            try
            {
                // RemotePC and RemoteDesktop each have fourteen entries covering the same
                // ExeNameEnum kinds. Mirror has only HostUI, so with Mirror as the product type,
                // GetExeName(ExeNameEnum.Service) returns an empty string. The values carry no
                // file extension.
                ExeNameMapping = new Dictionary<Tuple<ProductTypeEnum, ExeNameEnum>, string>
                {
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.BackgroundUtility), "BSUtility" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.RegularHostUI), "RemotePCHostUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.HostUI), "RemotePCUIU" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.FullUI), "RemotePCUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.ViewerUI), "RemotePCViewerUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.RDLauncher), "RPDUILaunch" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.Service), "RemotePCService" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.DnDConsole), "RpcDND_Console" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.AppStoreDnDConsole), "RpcAppDND_Console" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.FullSetup), "RemotePC" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.HostSetup), "RemotePCHost" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.ViewerSetup), "RemotePCViewer" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.CodecEngine), "RPCCodecEngine" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemotePC, ExeNameEnum.CoreViewer), "RPCCoreViewer" },

                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.Mirror, ExeNameEnum.HostUI), "MirrorRemotePCUIU"},

                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.BackgroundUtility), "RDBSUtility" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.RegularHostUI), "RemoteDesktopHostUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.HostUI), "RemoteDesktopUIU" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.FullUI), "RemoteDesktopUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.ViewerUI), "RemoteDesktopViewerUI" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.RDLauncher), "RDUILaunch" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.Service), "RemoteDesktopService" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.DnDConsole), "RDDND_Console" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.AppStoreDnDConsole), "RDAppDND_Console" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.FullSetup), "RemoteDesktop" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.HostSetup), "RemoteDesktopHost" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.ViewerSetup), "RemoteDesktopViewer" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.CodecEngine), "RemoteDesktopCodecEngine" },
                    { new Tuple<ProductTypeEnum, ExeNameEnum>(ProductTypeEnum.RemoteDesktop, ExeNameEnum.CoreViewer), "RemoteDesktopClient" }
                };

                // Mirror defines only Host, so GetFolderFileName(SetupTypeEnum.FullSuite) returns
                // an empty string under Mirror. Some values contain spaces, for example the
                // ViewerOnly and Host names for RemotePC, and they are returned exactly as
                // written.
                FolderNameMapping = new Dictionary<Tuple<ProductTypeEnum, SetupTypeEnum>, string>
                {
                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemotePC, SetupTypeEnum.FullSuite), "RemotePC" },
                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemotePC, SetupTypeEnum.ViewerOnly), "RemotePC Viewer" },
                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemotePC, SetupTypeEnum.Host), "RemotePC Host" },

                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.Mirror, SetupTypeEnum.Host), "Mirror Remote Access" },

                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemoteDesktop, SetupTypeEnum.FullSuite), "RemoteDesktop Client"},
                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemoteDesktop, SetupTypeEnum.ViewerOnly), "RemoteDesktop Viewer" },
                    { new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductTypeEnum.RemoteDesktop, SetupTypeEnum.Host), "RemoteDesktop Host" },

                };

                // Mirror maps only ServiceNameEnum.RPC, so asking for Performance under Mirror
                // gives an empty string. Worked example: with ProductType set to RemoteDesktop,
                // GetServiceName(ServiceNameEnum.Performance) returns
                // "RemoteDesktopPerformanceService".
                ServiceNameMapping = new Dictionary<Tuple<ProductTypeEnum, ServiceNameEnum>, string>
                {
                    { new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductTypeEnum.RemotePC, ServiceNameEnum.RPC), "RPCService" },
                    { new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductTypeEnum.RemotePC, ServiceNameEnum.Performance), "RPCPerformanceService" },

                    { new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductTypeEnum.Mirror, ServiceNameEnum.RPC), "RPCMirrorService" },

                    { new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductTypeEnum.RemoteDesktop, ServiceNameEnum.RPC), "RemoteDesktopService" },
                    { new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductTypeEnum.RemoteDesktop, ServiceNameEnum.Performance), "RemoteDesktopPerformanceService" },
                };

                // Mirror has no entries for Performance64zip, Performance32zip, StoreApp32Viewer,
                // StoreApp64Viewer, RemotePCViewerzip, RemotePCViewerUDPzip, RemotePCViewer,
                // RemotePC, BriveDor360, HelpDesk or HelpDeskViewer. For those, GetWebUrl returns
                // an empty string under Mirror. Several RemoteDesktop entries point at the same
                // hosts as the RemotePC entries, so a host change may need editing in more than
                // one edition's block.
                APIUrlMapping = new Dictionary<Tuple<ProductTypeEnum, WebUrlEnum>, string>
                {
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Vc12r64), "https://download.product-one.example/downloads/rpc/vc12r/vcredist_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Vc12r86), "https://download.product-one.example/downloads/rpc/vc12r/vcredist_x86.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.PVc64), "https://download.product-one.example/downloads/WindowsPrinter/VC_redist.x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Vc2008x64), "https://download.product-one.example/downloads/redis/vcredist2008_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Performance64zip), "https://download.product-one.example/downloads/rpc/Winappstore/1812210PM/RemotePCPerformnce_AppStore.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Performance32zip), "https://download.product-one.example/downloads/rpc/Winappstore/1812210PM/RemotePCPerformnce_AppStore32.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.ffmpeg), "https://download.product-one.example/downloads/redis/ffmpeg.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.StoreApp32Viewer), "https://download.product-one.example/downloads/rpc/Winappstore/1812251PM/StoreApp32Viewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.StoreApp64Viewer), "https://download.product-one.example/downloads/rpc/Winappstore/1812251PM/StoreApp64Viewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.RemotePCViewerzip), "https://download.product-one.example/downloads/ziptest/221120242PM/RemotePCViewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.RemotePCViewerUDPzip), "https://download.product-one.example/downloads/ziptest/221120242PM/RemotePCViewerUDP.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.winnew), "https://version.product-one.example/rpcnew/api/v1/getOSVersion/win-new" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.MicrosoftEdgeWebview2Setupexe), "https://download.product-one.example/downloads/MicrosoftEdgeWebview2Setup.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.SpirePdf), "https://download.product-one.example/downloads/Spire.Pdf.dll" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.RemotePCHost), "https://download.product-one.example/downloads/rpc/autoupdate/RemotePCHost.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.RemotePCViewer), "https://download.product-one.example/downloads/rpc/autoupdate/RemotePCViewer.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.RemotePC), "https://download.product-one.example/downloads/rpc/autoupdate/RemotePC.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.update_host_info), "https://web1.product-one.example/rpcnew/api/v1/update_host_info" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.rename), "https://web1.product-one.example/rpcnew/api/v1/computer/rename" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.Helpdeskwinnew), "https://version.product-one.example/helpdesk-api/api/v1/getOSVersion/win" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.BriveDor360), "https://www.backup-one.example/downloads/BriveDor360.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.HelpDesk), "https://desktop.product-one.example/downloads/HelpDesk.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemotePC, WebUrlEnum.HelpDeskViewer), "https://desktop.product-one.example/downloads/HelpDeskViewer.exe" },

                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Vc12r64), "https://download.product-two.example/downloads/rpc/vc12r/vcredist_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Vc12r86), "https://download.product-two.example/downloads/rpc/vc12r/vcredist_x86.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.PVc64), "https://download.product-two.example/downloads/WindowsPrinter/VC_redist.x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Vc2008x64), "https://download.product-two.example/downloads/redis/vcredist2008_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Performance64zip), "https://download.product-two.example/downloads/rpc/Winappstore/1604255PM/RemotePCPerformnce_AppStore.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Performance32zip), "https://download.product-two.example/downloads/rpc/Winappstore/1604255PM/RemotePCPerformnce_AppStore32.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.ffmpeg), "https://download.product-two.example/downloads/redis/ffmpeg.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.StoreApp32Viewer), "https://download.product-one.example/downloads/RemoteDesktop/Windows/MSStoreApp/260820256PM/StoreRDApp32Viewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.StoreApp64Viewer), "https://download.product-one.example/downloads/RemoteDesktop/Windows/MSStoreApp/260820256PM/StoreRDApp64Viewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.RemotePCViewerzip), "https://download.product-two.example/downloads/ziptest/221120242PM/RemotePCViewer.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.RemotePCViewerUDPzip), "https://download.product-two.example/downloads/ziptest/221120242PM/RemotePCViewerUDP.zip" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.winnew), "https://version.product-two.example/rpcnew/api/v1/getOSVersion/win-new" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.MicrosoftEdgeWebview2Setupexe), "https://download.product-two.example/downloads/MicrosoftEdgeWebview2Setup.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.SpirePdf), "https://download.product-two.example/downloads/Spire.Pdf.dll" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.RemotePCHost), "https://download.product-two.example/downloads/RemoteDesktop/Windows/Autoupdate/RemoteDesktopHost.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.RemotePC), "https://download.product-two.example/downloads/RemoteDesktop/Windows/Autoupdate/RemoteDesktop.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.RemotePCViewer), "https://download.product-two.example/downloads/RemoteDesktop/Windows/Autoupdate/RemoteDesktopViewer.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.update_host_info), "https://web1.product-two.example/rpcnew/api/v1/update_host_info" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.rename), "https://web1.product-two.example/rpcnew/api/v1/computer/rename" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.Helpdeskwinnew), "https://version.product-two.example/helpdesk-api/api/v1/getOSVersion/win" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.HelpDeskViewer), "https://desktop.product-one.example/downloads/HelpDeskViewer.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.BriveDor360), "https://www.backup-one.example/downloads/BriveDor360.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.RemoteDesktop, WebUrlEnum.HelpDesk), "https://desktop.product-one.example/downloads/HelpDesk.exe" },

                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.Vc12r64), "https://download.product-one.example/downloads/rpc/vc12r/vcredist_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.Vc12r86), "https://download.product-one.example/downloads/rpc/vc12r/vcredist_x86.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.PVc64), "https://download.product-one.example/downloads/WindowsPrinter/VC_redist.x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.Vc2008x64), "https://download.product-one.example/downloads/redis/vcredist2008_x64.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.ffmpeg), "https://download.product-one.example/downloads/redis/ffmpeg.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.winnew), "https://version.product-one.example/rpcnew/api/v1/getOSVersion/win-new" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.MicrosoftEdgeWebview2Setupexe), "https://download.product-one.example/downloads/MicrosoftEdgeWebview2Setup.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.SpirePdf), "https://download.product-one.example/downloads/Spire.Pdf.dll" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.RemotePCHost), "https://download.product-one.example/downloads/rpc/autoupdate/RemotePCHost.exe" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.update_host_info), "https://web1.product-one.example/rpcnew/api/v1/update_host_info" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.rename), "https://web1.product-one.example/rpcnew/api/v1/computer/rename" },
                    { new Tuple<ProductTypeEnum, WebUrlEnum>(ProductTypeEnum.Mirror, WebUrlEnum.Helpdeskwinnew), "https://version.product-one.example/helpdesk-api/api/v1/getOSVersion/win" },
                };

            }
            catch (Exception ex)
            {
                // The full exception text is logged and then swallowed, so the caller gets no sign
                // of failure. Lookups then see whatever the fields held before: on a first call
                // that means empty tables, and every Get method returns an empty string.
                Log.WriteErrorLog("Exception @ Initializemappings [" + ex.ToString() + "]");
            }

        }
        
        /// <summary>
        /// Builds the key from ProductInfo.ProductType as it is now plus the requested kind. Worked
        /// example: with ProductType RemoteDesktop and ExeNameEnum.CoreViewer, the key
        /// (RemoteDesktop, CoreViewer) finds "RemoteDesktopClient". Under Mirror the same call
        /// finds no entry and returns an empty string.
        /// </summary>
        public string GetExeName(ExeNameEnum exeNameType)
        {
            // TryGetValue reports a missing key without throwing. A missing key gives an empty
            // string, never null, so callers must test for an empty string to detect an edition or
            // kind with no mapping.
            if (!ExeNameMapping.TryGetValue(new Tuple<ProductTypeEnum, ExeNameEnum>(ProductInfo.ProductType, exeNameType), out string fileName))
                return "";

            return fileName;
        }

        /// <summary>
        /// Looks up APIUrlMapping using the current ProductInfo.ProductType and the requested kind.
        /// An empty result means that edition has no address for that kind, for example
        /// RemotePCViewerzip under Mirror.
        /// </summary>
        public string GetWebUrl(WebUrlEnum urlType)
        {
            // Nothing checks whether the stored string is a well-formed address; it is returned
            // exactly as written in Initializemappings.
            if (!APIUrlMapping.TryGetValue(new Tuple<ProductTypeEnum, WebUrlEnum>(ProductInfo.ProductType, urlType), out string webUrl))
                return "";

            return webUrl;
        }

        /// <summary>
        /// Despite the method name, the result comes from FolderNameMapping, keyed by the current
        /// edition and a SetupTypeEnum value. With ProductType RemotePC and
        /// SetupTypeEnum.FullSuite, it returns "RemotePC".
        /// </summary>
        public string GetFolderFileName(SetupTypeEnum fileNameType)
        {
            // A setup type with no entry for the current edition falls through to the empty-string
            // return, as does any lookup made before Initializemappings has filled the table.
            if (!FolderNameMapping.TryGetValue(new Tuple<ProductTypeEnum, SetupTypeEnum>(ProductInfo.ProductType, fileNameType), out string folderName))
                return "";

            return folderName;
        }

        /// <summary>
        /// Returns the service name stored for the current edition and the requested
        /// ServiceNameEnum, or an empty string when there is none. With ProductType Mirror and
        /// ServiceNameEnum.RPC, it returns "RPCMirrorService".
        /// </summary>
        public string GetServiceName(ServiceNameEnum serviceNameType)
        {
            // Same lookup pattern as the other Get methods: the edition is read from
            // ProductInfo.ProductType on every call rather than stored in this object, so changing
            // that value changes later results without calling Initializemappings again.
            if (!ServiceNameMapping.TryGetValue(new Tuple<ProductTypeEnum, ServiceNameEnum>(ProductInfo.ProductType, serviceNameType), out string serviceName))
                return "";

            return serviceName;
        }
    }
    
}
