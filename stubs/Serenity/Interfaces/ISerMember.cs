// Stand-in for the video management server's client SDK (Dranetia.Serenity): a member system of a federated system.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMember
    {
        string ID { get; }
        string Name { get; }
        int Bandwidth { get; }
        string Host { get; }
        MemberState State { get; }
    }
}
