// Stand-in for the video management server's client SDK (Dranetia.Serenity): TabType.
namespace Dranetia.Serenity.Interfaces.Custom
{
    /// <summary>
    /// Kind of a saved tab.
    /// </summary>
    public enum TabType
    {
        Normal,
        Investigation,
        TrafficXpert,
        MonitorWall,
        MapWall,
        Alarm,
        Cameras,
        Clip,
        CollaborativeUserDefined,
        INVESTIGATION,
        Map,
        Monitoring,
        NORMAL,
        Playback,
        StandaloneCollabTab,
        Standard,
        Tab,
        TrafficChannels,
        UserDefined,
        Video,
        Videos,
        VideoWall,
        Workspace
    }
}
