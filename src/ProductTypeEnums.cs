/*
 * Enumerations naming editions, setup kinds, executables, services and download targets. None sets
 * explicit values, so each member's number is its position, starting at zero.
 */
namespace RPCDownloader
{
    /// <summary>
    /// The editions, setup kinds and lookup kinds that SetupProductTypeMapping keys its tables on.
    /// </summary>
    public enum ProductTypeEnum
    {
        RemotePC,
        Mirror,
        /// <summary>
        /// Only this edition gives ProductInfo.Prefix "RD"; Mirror gives "RPC", as ProductTests
        /// checks.
        /// </summary>
        RemoteDesktop
    }

    public enum SetupTypeEnum
    {
        FullSuite,
        ViewerOnly,
        Host
    }

    public enum ExeNameEnum
    {
        BackgroundUtility,
        RegularHostUI,
        HostUI,
        FullUI,
        ViewerUI,
        RDLauncher,
        Service,
        DnDConsole,
        AppStoreDnDConsole,
        FullSetup,
        HostSetup,
        ViewerSetup,
        CodecEngine,
        CoreViewer
    }

    public enum ServiceNameEnum
    {
        RPC,
        Performance
    }

    /// <summary>
    /// GetWebUrl resolves these keys for the running edition and can return an empty string where
    /// an edition has no target, as HelpDesk does for Mirror.
    /// </summary>
    public enum WebUrlEnum
    {
        Vc12r64,
        Vc12r86,
        PVc64,
        Vc2008x64,
        Performance64zip,
        Performance32zip,
        ffmpeg,
        StoreApp32Viewer,
        StoreApp64Viewer,
        RemotePCViewerzip,
        RemotePCViewerUDPzip,
        winnew,
        MicrosoftEdgeWebview2Setupexe,
        SpirePdf,
        RemotePCHost,
        RemotePCViewer,
        RemotePC,
        update_host_info,
        rename,
        Helpdeskwinnew,
        BriveDor360,
        HelpDesk,
        HelpDeskViewer
    }
}
