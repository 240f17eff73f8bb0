// Stand-in for the video management server's client SDK (Dranetia.Serenity): a PTZ camera linked to a data source.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLinkedPtzInfo
    {
        string IP { get; }
        string Name { get; }
    }
}
