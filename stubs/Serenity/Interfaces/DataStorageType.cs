// Stand-in for the video management server's client SDK (Dranetia.Serenity): DataStorageType.
namespace Dranetia.Serenity.Interfaces
{
    public enum DataStorageType
    {
        Edge
    }
}
