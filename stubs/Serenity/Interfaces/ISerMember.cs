// Stand-in for the video management server's client SDK (Dranetia.Serenity): a member system of a federated system.
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMember
    {
        string ID { get; }
        string Name { get; }
        int Bandwidth { get; }
        string Host { get; }
        MemberState State { get; }
        /// <summary>
        /// The protocols the member's (older) video stack can stream with.
        /// </summary>
        ProtocolType RtspCapability { get; }
    }
}
