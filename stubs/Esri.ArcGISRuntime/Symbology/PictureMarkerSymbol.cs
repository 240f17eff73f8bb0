// Stand-in for Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol: a symbol drawn from an image.
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.Symbology
{
    public class PictureMarkerSymbol : Symbol
    {
        public PictureMarkerSymbol(RuntimeImage image)
        {
            Image = image;
        }

        public RuntimeImage Image { get; }
    }
}
