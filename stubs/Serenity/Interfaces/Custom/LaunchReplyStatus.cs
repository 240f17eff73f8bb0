// Stand-in for the video management server's client SDK (Dranetia.Serenity): LaunchReplyStatus.
namespace Dranetia.Serenity.Interfaces.Custom
{
    /// <summary>
    /// A workstation's answer to views sent to it. The workstation sends the upper-case names
    /// (and TimedOut, Failed); the launcher reads them under their other names.
    /// </summary>
    public enum LaunchReplyStatus
    {
        Accepted,
        Arrived,
        Denied,
        LaunchError,
        Timeout,
        ACCEPTED = Accepted,
        IN_PROGRESS = Arrived,
        DENIED = Denied,
        ERROR = LaunchError,
        Failed = LaunchError,
        TimedOut = Timeout
    }
}
