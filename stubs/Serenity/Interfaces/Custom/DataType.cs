// Stand-in for the video management server's client SDK (Dranetia.Serenity): DataType.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum DataType
    {
        JSON,
        TabUpdate
    }
}
