// Stand-in for the video management server's client SDK (Dranetia.Serenity): DataSourceType.
namespace Dranetia.Serenity.Interfaces
{
    /// <summary>
    /// Kind of a data source. A video source (a camera) goes by CAMERA, VIDEO and VDS.
    /// </summary>
    public enum DataSourceType
    {
        CAMERA,
        AUDIO,
        Input,
        Metadata,
        Audio = AUDIO,
        VIDEO = CAMERA,
        VDS = CAMERA
    }
}
