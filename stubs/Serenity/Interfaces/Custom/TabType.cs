// Stand-in for the video management server's client SDK (Dranetia.Serenity): TabType.
namespace Dranetia.Serenity.Interfaces.Custom
{
    /// <summary>
    /// Kind of a saved tab. The client names a plain tab, an investigation, a traffic tab and a
    /// monitor wall in more than one way; those names are aliases of one kind.
    /// </summary>
    public enum TabType
    {
        Normal,
        Investigation,
        TrafficXpert,
        MonitorWall,
        Alarm,
        Clip,
        CollaborativeUserDefined,
        Map,
        Monitoring,
        Playback,
        StandaloneCollabTab,
        UserDefined,
        Video,
        VideoWall,
        Workspace,
        NORMAL = Normal,
        Standard = Normal,
        Tab = Normal,
        Cameras = Normal,
        INVESTIGATION = Investigation,
        Videos = Investigation,
        TrafficChannels = TrafficXpert,
        MapWall = MonitorWall
    }
}
