using System.Windows;

namespace Dranetia.Phoenix.Common.Ptz
{
    /// <summary>
    /// The part of a video shown when it is digitally zoomed: a zoom level and the crop rectangle, in fractions of
    /// the frame.
    /// </summary>
    public interface IViewPort
    {
        double ZoomLevel { get; set; }

        Rect CropBounds { get; set; }

        /// <summary>
        /// Moves the crop rectangle, of the size the zoom level gives, to be centred as near the point as the frame
        /// allows.
        /// </summary>
        void UpdateCropBounds(Point center);

        /// <summary>
        /// Shows the given part of the frame (in fractions of it).
        /// </summary>
        void UpdateCropBounds(Rect cropBounds);

        /// <summary>
        /// The size of the video's frames, in pixels.
        /// </summary>
        Size VideoResolution { get; set; }

        /// <summary>
        /// Back to the whole frame, unzoomed.
        /// </summary>
        System.Threading.Tasks.Task Reset();
    }
}
