using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz;
using Dranetia.Phoenix.Tests.Maps;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Digital PTZ of a plain camera's cell: its zoom and pan move the zoom map's crop, which the cell hands on to
    /// its overlay panel. The PTZ classes take WPF mouse events, so Mono (no PresentationCore) skips the test.
    /// </summary>
    public class DigitalPtzTests
    {
        [WpfFact]
        public void ZoomAndPanMoveTheCropWithinTheFrame()
        {
            var zoomMap = new ZoomMapViewModel();
            var ptz = new PtzDigital(null, zoomMap);

            ptz.ZoomIn();
            ptz.PanRight();

            Assert.Equal(1.15, zoomMap.ZoomLevel, 6);
            Assert.Equal(1 / 1.15, zoomMap.CropBounds.Width, 6);
            Assert.Equal(0.5 - 0.5 / 1.15 + PtzDigital.PAN_STEP, zoomMap.CropBounds.X, 6);

            // Panning past the edge keeps the crop inside the frame.
            for (int i = 0; i < 10; i++)
            {
                ptz.PanLeft();
            }
            Assert.Equal(0, zoomMap.CropBounds.X, 6);
        }
    }
}
