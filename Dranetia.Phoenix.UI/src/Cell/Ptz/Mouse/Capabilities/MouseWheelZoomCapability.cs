/*
 * Zooms the camera one timed step per mouse-wheel event, toward the point that GetCenterPoint
 * returns; subclasses can override that method. A wheel event that arrives while an earlier zoom
 * is still awaited is dropped. The handler always returns false, even after zooming.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.UI.Properties;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseWheelZoomCapability : BaseMousePtzCapability
    {
        /// <summary>
        /// Read once when the type initializes, so later changes to the setting are not picked up.
        /// A value of 0 selects 250 ms.
        /// </summary>
        private static readonly TimeSpan MouseWheelZoomDuration = TimeSpan.FromMilliseconds(Settings.Default.MouseWheelZoomDelay == 0 ? 250 : Settings.Default.MouseWheelZoomDelay);
        /// <summary>
        /// The view centre, given as fractions of width and height.
        /// </summary>
        protected static readonly Point DEFAULT_POINT = new Point(0.5, 0.5);
        private bool _mouseWheelZoomInProgress;

        public MouseWheelZoomCapability(ICanMousePtz mousePtzAble)
            : base(mousePtzAble)
        {
        }

        protected virtual Point GetCenterPoint(MouseWheelEventArgs eventArgs)
        {
            return DEFAULT_POINT;
        }

        public override async Task<bool> OnMouseWheel(MouseWheelEventArgs eventArgs)
        {
            if(!_mouseWheelZoomInProgress)
            {
                _mouseWheelZoomInProgress = true;
                try
                {
                    // Only attempt to ptz if we have that capability
                    if(IsPtzAvailable)
                    {
                        var centerPoint = GetCenterPoint(eventArgs);

                        // Only the sign of Delta is used, not its size. A Delta of 0 zooms neither
                        // way.
                        if(eventArgs.Delta > 0)
                        {
                            await DoPtz(p => p.Zoom.ZoomInOnPoint(centerPoint, MouseWheelZoomDuration),
                                UserPlaybackAction.PtzZoomingIn);
                        }
                        else if(eventArgs.Delta < 0)
                        {
                            await DoPtz(p => p.Zoom.ZoomOutOnPoint(centerPoint, MouseWheelZoomDuration),
                                UserPlaybackAction.PtzZoomingOut);
                        }
                    }
                }
                finally
                {
                    // The flag is cleared once the zoom completes, whether or not DoPtz throws.
                    _mouseWheelZoomInProgress = false;
                }
            }

            return false;
        }
    }
}
