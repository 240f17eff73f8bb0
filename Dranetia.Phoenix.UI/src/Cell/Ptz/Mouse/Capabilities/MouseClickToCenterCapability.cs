/*
 * Turns left clicks on a PTZ cell into camera moves. A single release recenters the camera on the
 * clicked point, and a second release within 250 ms zooms in, or zooms out while Alt is held. A
 * release is acted on only if this capability saw the press first; _handleNextMouseUp tracks this
 * and is set on press and cleared on every release and when the mouse leaves the view. In PTZ mode
 * the indicator is drawn at once and the move is relative. In linked PTZ mode the move is
 * absolute, PTZ is not auto-enabled, and the indicator is shown through a callback passed to the
 * controller.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseClickToCenterCapability : BaseMousePtzCapability
    {
        private static readonly TimeSpan MAXIMUM_TIME_BETWEEN_CLICKS = TimeSpan.FromMilliseconds(250);
        private static readonly TimeSpan ZOOM_IN_DURATION = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan CLICKTOCENTER_FADE_DELAY = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan CLICKTOCENTER_FADE_DURATION = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Loaded once from application resources; stays null when no Application exists.
        /// </summary>
        private static readonly ImageSource INDICATOR_IMAGE_SOURCE;

        /// <summary>
        /// Static, so both cursors are shared by every instance; each is created on its first read.
        /// </summary>
        private static Cursor _ptzCursor;
        private static Cursor _disabledCursor;

        private readonly IScheduler _uiScheduler;

        /// <summary>
        /// Starts at construction time, so a first release within 250 ms of creating the instance
        /// counts as the second click of a double click.
        /// </summary>
        private DateTime _lastLeftButtonUpTime = DateTime.Now;

        /// <summary>
        /// Task of the latest centering command; starts completed so a double click with no earlier
        /// centering does not wait.
        /// </summary>
        private Task _leftButtonTask = Task.FromResult(true);

        private bool _handleNextMouseUp;

        static MouseClickToCenterCapability()
        {
            if (Application.Current != null)
            {
                INDICATOR_IMAGE_SOURCE = (ImageSource)Application.Current.FindResource("PtzClickToCenter");
            }
        }

        /// <inheritdoc/>
        public override bool IsMouseAbleToBeManaged =>
            IsInPtzMode && MousePtzAble.PtzController.IsClickToCenterAvailable;

        /// <inheritdoc/>
        public override Cursor Cursor
        {
            // The getter ignores any value stored through the setter and derives the cursor on
            // each read from PTZ mode and click-to-center support.
            get
            {
                if (!IsInPtzMode || !MousePtzAble.PtzController.IsClickToCenterAvailable)
                {
                    return DisabledCursor;
                }
                else
                {
                    return PtzCursor;
                }
            }
            protected set { base.Cursor = value; }
        }

        private Cursor PtzCursor
        {
            get
            {
                // Builds the custom cursor on first read and reuses the cached one afterwards.
                var cursor = _ptzCursor ?? CursorHelper.CreateCursor("PtzCursor");
                _ptzCursor = cursor;
                return cursor;
            }
        }

        private Cursor DisabledCursor
        {
            get
            {
                var cursor = _disabledCursor ?? Cursors.SizeAll;
                _disabledCursor = cursor;
                return cursor;
            }
        }

        /// <inheritdoc/>
        public override bool IsReadyForMouseAction
        {
            // Ready exactly when the mouse can be managed, that is, in PTZ mode with
            // click-to-center available.
            get { return IsMouseAbleToBeManaged; }
        }

        public MouseClickToCenterCapability(ICanMousePtz mousePtzAble, IScheduler uiScheduler)
            : base(mousePtzAble)
        {
            _uiScheduler = uiScheduler;
        }

        /// <inheritdoc/>
        public override Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            // Always claims the press and arms handling of the matching release.
            _handleNextMouseUp = true;

            return Task.FromResult(true);
        }

        /// <inheritdoc/>
        public override async Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            var bHandled = false;

            if (_handleNextMouseUp)
            {
                var target = eventArgs.Source as IInputElement;

                // Check for cell rendering border, if the event source is an image.  We create an image
                // to display the PtzClickToCenter icon.  This image takes over the IInputElementProperty,
                // which means the MouseUp event always occurs on the image, not on the cell rendering
                // border.  Thus, the MouseUp event wouldn't fire on our mouse capability, so the capability
                // never registers the release of the left mouse button.  To fix this, we use the parent
                // border as the target of the left mouse.
                var targetAsImage = target as Image;
                // Only an Image source is redirected to its parent Border; any other source is
                // used as is.
                var parentBorder =
                    target is Image ? targetAsImage?.TryFindParent<Border>() : null;
                if (parentBorder != null)
                {
                    target = parentBorder;
                }

                // When the source is not an IInputElement nothing happens, and the press flag is
                // still cleared below.
                if (target != null)
                {
                    if (IsInPtzMode)
                    {
                        bHandled = true;

                        // Example: releases at t=0 ms and t=200 ms give 200 ms, not above 250 ms,
                        // so the second release zooms; at t=300 ms it would recenter again.
                        var timeSinceLastUp = DateTime.Now - _lastLeftButtonUpTime;
                        _lastLeftButtonUpTime = DateTime.Now;
                        if (timeSinceLastUp > MAXIMUM_TIME_BETWEEN_CLICKS)
                        {
                            DisplayClickToCenterIndicator(eventArgs);
                            CenterOnPoint(eventArgs.GetPosition(target));
                        }
                        else
                        {
                            // Waits for the centering started by the first click, so the zoom
                            // command is sent only after the centering command has finished.
                            await _leftButtonTask;

                            // Alt chooses the zoom direction; both directions use the same 500 ms
                            // zoom duration.
                            if (KeysDown.IsAltKeyHeldDown())
                            {
                                await DoPtz(p => p.Zoom.ZoomOut(ZOOM_IN_DURATION), UserPlaybackAction.PtzZoomingOut);
                            }
                            else
                            {
                                await DoPtz(p => p.Zoom.ZoomIn(ZOOM_IN_DURATION), UserPlaybackAction.PtzZoomingIn);
                            }
                        }
                    }
                    else if (IsInLinkedPtzMode)
                    {
                        bHandled = true;

                        // Double-clicking is performed on the linked cell, which has no PTZ controller.
                        var timeSinceLastUp = DateTime.Now - _lastLeftButtonUpTime;
                        _lastLeftButtonUpTime = DateTime.Now;
                        if (timeSinceLastUp > MAXIMUM_TIME_BETWEEN_CLICKS)
                        {
                            // A fast second click in linked mode only updates the timestamp; there
                            // is no zoom here. The indicator is forced visible because PTZ mode is
                            // off in this branch.
                            CenterOnPoint(eventArgs.GetPosition(target), CenterOnPointMode.AbsoluteMove, () => DisplayClickToCenterIndicator(eventArgs, true));
                        }
                    }
                }
            }

            // Cleared on every path, so the next release needs a fresh press.
            _handleNextMouseUp = false;

            return bHandled;
        }

        /// <summary>
        /// Converts the pixel point into percentages of the host's size and sends the center
        /// command. PTZ is not auto-enabled in linked mode. The task is stored rather than awaited,
        /// so the click handler returns at once and a following double click can await it.
        /// </summary>
        public void CenterOnPoint(Point pointInPixels, CenterOnPointMode mode = CenterOnPointMode.RelativeMove, Action displayIndicatorAction = null)
        {
            var size = MousePtzAble.GetSize();
            var clickPointInPercents = size.GetPointInPercentages(pointInPixels);
            var doAutoEnablePtz = !IsInLinkedPtzMode;
            _leftButtonTask = DoPtz(p => p.Center(clickPointInPercents, mode, displayIndicatorAction), UserPlaybackAction.PtzClickToCenter, doAutoEnablePtz);
        }

        /// <inheritdoc/>
        public override Task OnMouseLeaveView(MouseEventArgs eventArgs)
        {
            // A press followed by leaving the view no longer counts, so the next release is
            // ignored.
            _handleNextMouseUp = false;

            return base.OnMouseLeaveView(eventArgs);
        }

        /// <summary>
        /// Runs without being awaited by its callers. It adds the indicator, keeps it fully visible
        /// for 500 ms, fades it over 500 ms, then removes it from the grid.
        /// </summary>
        private async void DisplayClickToCenterIndicator(MouseEventArgs eventArgs, bool forceShow = false)
        {
            // Unless forced, the indicator shows only in PTZ mode with click-to-center support,
            // the same test the cursor uses.
            if (!forceShow && (!IsInPtzMode || !MousePtzAble.PtzController.IsClickToCenterAvailable))
                return;

            // The indicator needs the cell Border's parent Grid to host it; if either one is
            // missing, it logs a warning and shows nothing.
            if (!(eventArgs.OriginalSource is Border cellBorder))
            {
                Log.Warn($"Unexpected value for OriginalSource. Click indicator will not display.");
                return;
            }
            if (!(VisualTreeHelper.GetParent(cellBorder) is Grid parentGrid))
            {
                Log.Warn($"Could not find parent grid. Click indicator will not display.");
                return;
            }

            var position = eventArgs.GetPosition(parentGrid);
            var centerX = parentGrid.ActualWidth / 2;
            var centerY = parentGrid.ActualHeight / 2;

            // Indicator is a 24x24 image and must be positioned from center (12 from both sides).
            var x = (position.X - centerX) * 2;
            // The offset is doubled because an element centred in its grid cell moves by half of
            // its left margin. Example: in a 400-wide grid, a click at x=300 is 100 from centre,
            // the margin is 200, and the indicator lands at x=300.
            var y = (position.Y - centerY) * 2;
            var indicator = new Image
            {
                Source = INDICATOR_IMAGE_SOURCE,
                Width = 24,
                Height = 24,
                Margin = new Thickness(x, y, 0, 0),
            };

            // Add to tree and fade.
            parentGrid.Children.Add(indicator);
            await Task.Delay(CLICKTOCENTER_FADE_DELAY);
            await FadeClickToCenterIndicator(indicator);
            parentGrid.Children.Remove(indicator);
        }

        /// <summary>
        /// Fades the PTZ click-to-center indicator to opacity 0.
        /// </summary>
        /// <param name="indicator">Visual indicator.</param>
        /// <returns>Awaitable task.</returns>
        private Task FadeClickToCenterIndicator(UIElement indicator)
        {
            // Turns the animation's Completed event into an awaitable task.
            var animationCompletionSource = new TaskCompletionSource<bool>();
            var fadeAnimation = new DoubleAnimation(1, 0, new Duration(CLICKTOCENTER_FADE_DURATION));
            fadeAnimation.Completed += (s, e) =>
            {
                animationCompletionSource.SetResult(true);
            };
            indicator.BeginAnimation(UIElement.OpacityProperty, fadeAnimation);
            return animationCompletionSource.Task;
        }
    }
}
