// Stand-in for the video management server's client SDK (Dranetia.Serenity): StorageSource.
namespace Dranetia.Serenity.Interfaces.Custom
{
    /// <summary>
    /// Where a cell's video, or a clip, comes from. A cell plays from the recorder (Device), from
    /// the camera's own storage (CameraOnly) or from both (CplusCloud, a cell's default), or from
    /// the clips of the site (LocalSite); the client's other names for these three are aliases.
    /// </summary>
    public enum StorageSource
    {
        CplusCloud,
        Device,
        CameraOnly,
        LocalSite,
        Auto,
        Backup,
        Central,
        DVR,
        DataOpsDefaults,
        Downloaded,
        Excamera,
        JPEG,
        LOCAL,
        Live,
        None,
        NotApplicable,
        NotDownloaded,
        OperationCenter,
        Preview,
        REMOTE,
        Recorded,
        Recording,
        Sitestore,
        SystemDefault,
        TieredAndRecorded,
        Unknown,
        Video,
        ANY = CplusCloud,
        All = CplusCloud,
        BOTH_STORAGE = CplusCloud,
        CloudFirst = CplusCloud,
        Primary = Device,
        Archiver = Device,
        NvrNormalOnly = Device,
        Camera = CameraOnly,
        Edge = CameraOnly,
        EDGE = CameraOnly,
        EdgeNormalOnly = CameraOnly
    }
}
