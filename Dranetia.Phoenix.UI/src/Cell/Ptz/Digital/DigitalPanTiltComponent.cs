using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital
{
    /// <summary>
    /// Created for WPF Binding.  DO NOT USE THIS FOR PgmCellEmulation.
    /// </summary>
    public class DigitalPanTiltComponent : DigitalComponentBase, IPanTiltComponent, IPtzComponent
    {
        #region Constants
        /// <summary>
        /// Both steps are fractions of the view, not pixels: one call moves the crop centre by 3%
        /// of the frame width or height.
        /// </summary>
        public const double TILT_STEP = 0.03;
        public const double PAN_STEP = 0.03;
        #endregion

        #region Constructor

        /// <summary>
        /// All state and scheduling live in the base class; this type only supplies the offsets for
        /// each direction.
        /// </summary>
        public DigitalPanTiltComponent(DigitalPtzContext context, IScheduler scheduler, Guid parentCellId, DigitalZoomNotificationManager digitalZoomNotificationManager)
            : base(context, scheduler, parentCellId, digitalZoomNotificationManager)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Always reports no rotation; setting it has no effect.
        /// </summary>
        public VideoRotation Rotation
        {
            // Reports no rotation, so pan and tilt always move along the unrotated axes.
            get
            {
                return VideoRotation.Rotation000;
            }
            set
            {

            }
        }
        #endregion

        #region IPanTiltComponent Methods
        public virtual Task PanLeft()
        {
            // Decreasing X moves the centre left; no lower bound is applied here.
            return Schedule(center => new Point(center.X - PAN_STEP, center.Y)); //assume no-limit since off-screen is wrapped elsewhere
        }

        public virtual Task PanRight()
        {
            return Schedule(center => new Point(center.X + PAN_STEP, center.Y)); //assume no-limit since off-screen is wrapped elsewhere
        }

        public virtual Task TiltUp()
        {
            // Screen Y grows downward, so tilting up subtracts the step from Y.
            return Schedule(center => new Point(center.X, center.Y - TILT_STEP)); //assume no-limit since off-screen is wrapped elsewhere
        }

        public virtual Task TiltDown()
        {
            return Schedule(center => new Point(center.X, center.Y + TILT_STEP)); //assume no-limit since off-screen is wrapped elsewhere
        }
        #endregion
    }
}
