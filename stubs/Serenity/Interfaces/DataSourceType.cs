// Stand-in for the video management server's client SDK (Dranetia.Serenity): DataSourceType.
namespace Dranetia.Serenity.Interfaces
{
    public enum DataSourceType
    {
        AUDIO,
        Audio,
        CAMERA,
        Input,
        Metadata,
        VDS,
        VIDEO
    }
}
