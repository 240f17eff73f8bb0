// Stand-in for Esri.ArcGISRuntime.UI.RuntimeImage: image bytes.
namespace Esri.ArcGISRuntime.UI
{
    public class RuntimeImage
    {
        public RuntimeImage(byte[] imageData)
        {
            ImageData = imageData;
        }

        public byte[] ImageData { get; }
    }
}
