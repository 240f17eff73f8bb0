// Stand-in for the Teigha (ODA) SDK: a loaded raster image (its size only).
namespace Teigha.Core
{
    public class OdGiRasterImage : OdRxObject
    {
        internal OdGiRasterImage(int width, int height)
        {
            Width = width;
            Height = height;
        }

        internal int Width { get; }
        internal int Height { get; }
    }
}
