// Stand-in for the video management server's client SDK (Dranetia.Serenity): DrawingImageType.
namespace Dranetia.Serenity.Enums
{
    public enum DrawingImageType
    {
        Common2013,
        DWG,
        Drawing,
        ESRI,
        Europe2013,
        ImageLayer,
        JPG,
        PNG,
        Raster
    }
}
