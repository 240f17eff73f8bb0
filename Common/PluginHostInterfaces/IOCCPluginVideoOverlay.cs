using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A plugin that draws its own element over the video and follows the video view.
    /// </summary>
    public interface IOCCPluginVideoOverlay
    {
        FrameworkElement CreateVideoOverlay();

        void OnVideoViewStreamAspectRatio(double aspectRatio);

        void OnVideoViewDigitalPtzInfo(Rect digitalPtzRegion);

        void OnVideoViewWindow(Rect region, double rotation);
    }
}
