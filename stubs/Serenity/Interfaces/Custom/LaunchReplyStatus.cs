// Stand-in for the video management server's client SDK (Dranetia.Serenity): LaunchReplyStatus.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum LaunchReplyStatus
    {
        ACCEPTED,
        Accepted,
        Arrived,
        DENIED,
        Denied,
        ERROR,
        Failed,
        IN_PROGRESS,
        LaunchError,
        TimedOut,
        Timeout
    }
}
