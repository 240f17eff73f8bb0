namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Absolute pan/tilt/zoom values of an immersive view.
    /// </summary>
    public static class Coordinates
    {
        /// <summary>
        /// A zoom value that leaves the zoom as it is.
        /// </summary>
        public const double IgnoreZoom = double.NaN;
    }
}
