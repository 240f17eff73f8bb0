// Stand-in for the video engine's dewarping of panoramic video: a plain replacement that lets the client's code run.
using System;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Stand-in for the dewarping of the video engine: the state of an immersive video's steerable view (pan and
    /// tilt from -2 to 2, zoom from 1 to 8), its layout and divider. Nothing is drawn.
    /// </summary>
    public class ImmersiveView
    {
        public const double MIN_ZOOM = 1;
        public const double MAX_ZOOM = 8;

        public double Pan { get; set; }

        public double Tilt { get; set; }

        public double Zoom { get; set; } = MIN_ZOOM;

        public CellLayout CellLayout { get; set; } = CellLayout.All;

        public double DividerPosition { get; set; } = 0.5;

        /// <summary>
        /// The position last asked of the view (pan, tilt, zoom); null until one is.
        /// </summary>
        public Tuple<double, double, double> LastRequestedPosition { get; private set; }

        public void SetPosition(double pan, double tilt, double zoom)
        {
            LastRequestedPosition = Tuple.Create(pan, tilt, double.IsNaN(zoom) ? Zoom : zoom);
            Pan = Math.Max(-2, Math.Min(2, pan));
            Tilt = Math.Max(-2, Math.Min(2, tilt));
            if (!double.IsNaN(zoom))
            {
                Zoom = Math.Max(MIN_ZOOM, Math.Min(MAX_ZOOM, zoom));
            }
        }
    }
}
