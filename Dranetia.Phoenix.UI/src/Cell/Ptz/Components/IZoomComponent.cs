using System;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    /// <summary>
    /// Zoom control with optional feedback from the camera; feedback is trusted only when
    /// CameraGivesZoomFeedback is set.
    /// </summary>
    public interface IZoomComponent : IPtzComponent
    {
        bool ZoomUpdatesEnabled { get; set; }

        /// <summary>
        /// Zoom level in percent; ZoomUpdatesEnabled decides whether scheduled camera updates
        /// overwrite it.
        /// </summary>
        int CurrentZoomPercentage { get; set; }

        /// <summary>
        /// Determines if updates from the camera are considered valid.
        /// </summary>
        bool CameraGivesZoomFeedback { get; set; }

        bool CameraCanZoom { get; set; }

        /// <summary>
        /// Continuously zooms in until the ZoomOut is performed.
        /// </summary>
        Task ZoomInContinuous();

        /// <summary>
        /// Continuously zooms out until the ZoomIn is performed.
        /// </summary>
        Task ZoomOutContinuous();

        /// <summary>
        /// Timed zoom forms stop after the given duration; the forms without a duration run until
        /// Stop.
        /// </summary>
        Task ZoomToPercent(int zoomPercent);

        Task ZoomIn();

        Task ZoomIn(TimeSpan duration);

        Task ZoomInOnPoint(Point point, TimeSpan duration);

        Task ZoomOut();

        Task ZoomOut(TimeSpan duration);

        Task ZoomOutOnPoint(Point point, TimeSpan duration);
     
        Task Stop();

        /// <summary>
        /// Cancels a pending zoom update; ScheduleZoomUpdate queues a new one.
        /// </summary>
        void StopCurrentZoomUpdate();

        void ScheduleZoomUpdate();

        void Initialize(IPtzAdapter ptzAdapter);

        bool IsZoomToBoxAvailable { get; } 

        /// <summary>
        /// Rotation is passed as an int so the box maps to the camera's orientation.
        /// </summary>
        Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation);
    }
}
