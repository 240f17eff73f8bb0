// Stand-in for the video management server's client SDK (Dranetia.Serenity): the answer of a workstation to a view sent to it.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerLaunchReply
    {
        string RequestId { get; set; }
        LaunchReplyStatus Status { get; set; }
        ISerDestination Destination { get; set; }
    }
}
