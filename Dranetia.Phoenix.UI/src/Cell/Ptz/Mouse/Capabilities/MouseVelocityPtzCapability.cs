/*
 * Steers a camera by velocity while the left button is held. The cursor's position in the cell
 * sets direction and speed, and the result is sent as joystick data every 100 ms. When
 * click-to-center is available, steering waits until the button has been down 625 ms, so a shorter
 * press is replayed to click-to-center as a click on release. Both System.Timers timers fire on
 * worker threads and hand their work to the dispatcher scheduler. TurnOff stops the tick timer and
 * the camera and releases the mouse.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Timers;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseVelocityPtzCapability : BaseMousePtzCapability
    {
        private const int BEGIN_MOUSE_PTZ_DELAY_IN_MILLISECONDS = 625;
        private const int MOUSE_PTZ_TICK_IN_MILLISECONDS = 100;

        private readonly MouseClickToCenterCapability _clickToCenterCapability;
        private readonly IScheduler _dispatcherScheduler;
        private readonly Timer _beginPtzWithMouseTimer;
        private readonly Timer _ptzWithMouseTimer;
        private bool _isMousePtzActive;
        private bool _isBeginMousePtzPending;
        private PtzMouseHelper _ptzMouseHelper;
        private Point _mouseDownPoint;

        public MouseVelocityPtzCapability(ICanMousePtz mousePtzAble, IScheduler dispatcherScheduler, MouseClickToCenterCapability clickToCenterCapability)
            : base(mousePtzAble)
        {
            _clickToCenterCapability = clickToCenterCapability;
            _dispatcherScheduler = dispatcherScheduler;
            // One-shot: it fires once per press and is restarted by the next press.
            _beginPtzWithMouseTimer = new Timer(BEGIN_MOUSE_PTZ_DELAY_IN_MILLISECONDS){AutoReset = false};
            _beginPtzWithMouseTimer.Elapsed += (s, e) =>
            {
                _beginPtzWithMouseTimer.Stop();
                _dispatcherScheduler.Schedule(() =>
                {
                    // Checked again on the dispatcher because a release may clear the flag after
                    // the timer fired but before this work runs, and steering must not begin then.
                    if (!_isBeginMousePtzPending)
                    {
                        return;
                    }
                    _isBeginMousePtzPending = false;
                    BeginMousePtz();
                });
            };
            _ptzWithMouseTimer = new Timer(MOUSE_PTZ_TICK_IN_MILLISECONDS) { AutoReset = true };
            _ptzWithMouseTimer.Elapsed += MousePtzTimerElapsed;
        }

        /// <summary>
        /// Stays manageable while steering is active, even if the cell leaves PTZ mode.
        /// </summary>
        public override bool IsMouseAbleToBeManaged => _isMousePtzActive || (MousePtzAble as ICanPtz).IsInPtzMode;

        private bool IsClickToCenterAvailable => (MousePtzAble as ICanPtz).PtzController.IsClickToCenterAvailable;

        public override bool Active => _isMousePtzActive;

        public override bool IsReadyForMouseAction => IsMouseAbleToBeManaged;

        /// <summary>
        /// Ignored while steering is active. Otherwise it stores the press position, which the
        /// first tick reads, and either arms the delay timer or starts steering at once.
        /// </summary>
        public override Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            if (!_isMousePtzActive)
            {
                var source = eventArgs.Source as IInputElement;
                if (source != null)
                {
                    _mouseDownPoint = eventArgs.GetPosition(source);
                    if (IsClickToCenterAvailable)
                    {
                        _isBeginMousePtzPending = true;
                        _beginPtzWithMouseTimer.Start();
                    }
                    else
                    {
                        BeginMousePtz();
                    }
                    return Task.FromResult(true);
                }
            }
            return Task.FromResult(false);
        }

        public override async Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            var handled = false;

            // If steering is still pending, it had not begun on the dispatcher, so the press was
            // a click.
            var beginMousePtzTimerWasEnabled = _isBeginMousePtzPending;
            _isBeginMousePtzPending = false;
            _beginPtzWithMouseTimer.Stop();

            // A release after steering began stops it. A release while steering is still pending
            // is replayed to click-to-center as a press and release, and the up handler runs only
            // when the down was accepted.
            if(_isMousePtzActive)
            {
                await TurnOff();

                handled = true;
            }
            else if(IsClickToCenterAvailable && beginMousePtzTimerWasEnabled)
            {
                var mouseDownResult = await _clickToCenterCapability.OnMouseLeftButtonDown(new MouseButtonEventArgs(eventArgs.MouseDevice, eventArgs.Timestamp, MouseButton.Left));
                if (mouseDownResult)
                {
                    mouseDownResult = await _clickToCenterCapability.OnMouseLeftButtonUp(eventArgs);
                }
                handled = mouseDownResult;
            }
            return handled;
        }

        /// <summary>
        /// While steering, stores the current cursor in _mouseDownPoint, which each tick reads.
        /// Positions over a scrollbar are skipped so that dragging a scrollbar does not steer, yet
        /// the move still counts as handled.
        /// </summary>
        public override Task<bool> OnMouseMove(MouseEventArgs eventArgs)
        {
            if (_isMousePtzActive)
            {
                var source = eventArgs.Source as IInputElement;
                var scrollBar = ((DependencyObject) eventArgs.OriginalSource).FindVisualParent<ScrollBar>();
                if (source != null && scrollBar == null)
                {
                    _mouseDownPoint = eventArgs.GetPosition(source);
                }
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        public override async Task TurnOff()
        {
            // The tick timer stops before the flag is cleared. A tick already queued on the
            // dispatcher then sees the flag false and sends nothing.
            if(_isMousePtzActive)
            {
                _ptzWithMouseTimer.Stop();
                _isMousePtzActive = false;
                await (MousePtzAble as ICanPtz).PtzController.Stop();
                FireMouseReleased();
            }
        }

        public override void Dispose()
        {
            _beginPtzWithMouseTimer.Dispose();
            _ptzWithMouseTimer.Dispose();
        }

        private double SetMousePtzCursor(Point mousePosition, bool inMotion, PtzMouseHelper ptzMouseHelper)
        {
            var ptzAngle = ptzMouseHelper.GetAngleFromCoordinates(mousePosition.X, mousePosition.Y);
            var direction = PtzDirection.NONE;
            // At zero velocity the cursor shows no direction, even though an angle was computed.
            if(inMotion)
            {
                direction= ptzMouseHelper.GetDirectionForAngle(ptzAngle);
            }
            Cursor = PtzMouseCursorHelper.GetCursorForMousePtzBasedOnDirection(direction);
            return ptzAngle;
        }

        private void BeginMousePtz()
        {
            Log.Debug("Begin Mouse PTZ");
            _isMousePtzActive = true;
            // Runs one tick immediately so the first command does not wait a full 100 ms interval.
            // The tick itself still runs later on the dispatcher.
            MousePtzTimerElapsed(null, null);
            FireMouseCaptured();
            _ptzWithMouseTimer.Start();
        }

        /// <summary>
        /// Reuses the cached helper until the cell size, truncated to whole pixels, changes. The
        /// radius is half the smaller side, so a 640×480 cell gives 240.
        /// </summary>
        private PtzMouseHelper GetOrCreateMouseHelper()
        {
            var cellSize = (MousePtzAble as Interfaces.Dimensions.IHaveSize).GetSize();
            var cellHeight = (int)cellSize.Height;
            var cellWidth = (int)cellSize.Width;
            var newMouseHelperNeeded = false;

            if (_ptzMouseHelper == null)
            {
                newMouseHelperNeeded = true;
            }
            else
            {
                newMouseHelperNeeded = (_ptzMouseHelper.CellHeight != cellHeight) || (_ptzMouseHelper.CellWidth != cellWidth);
            }

            if (newMouseHelperNeeded)
            {
                var radius = Math.Min(cellWidth, cellHeight) / 2.0;
                _ptzMouseHelper = new PtzMouseHelper(cellWidth, cellHeight, radius);
            }

            return _ptzMouseHelper;
        }

        private void MousePtzTimerElapsed(object source, ElapsedEventArgs e)
        {
            _dispatcherScheduler.Schedule(PtzBasedOnMousePosition);
        }

        private void PtzBasedOnMousePosition()
        {
            // A tick queued before TurnOff can still arrive here. It stops the timer and sends
            // nothing.
            if (!_isMousePtzActive)
            {
                _ptzWithMouseTimer.Stop();
                return;
            }
            // If the cell has left PTZ status, steering ends without waiting and no command is
            // sent.
            if (!(MousePtzAble as ICanPtz).IsPtzStatus)
            {
                TurnOff().RunAsync();
                return;
            }

            var mousePosition = _mouseDownPoint;

            var mouseHelper = GetOrCreateMouseHelper();
            var velocity = mouseHelper.GetVelocityForLocation(mousePosition.X, mousePosition.Y);
            var ptzAngle = SetMousePtzCursor(mousePosition, (velocity > 0), mouseHelper);
            var directionMultiplier = mouseHelper.GetDirectionMultiplierForAngle(ptzAngle);
            var velocityRatio = mouseHelper.ComputeVelocityRatioFromAngle(ptzAngle);

            const int highestMouseVelocity = 1000;

            // Each speed is the product of the helper's factors times 1000, truncated toward zero.
            // For example, velocity 0.5 with multiplier 1 and ratio 0.6 gives 300.
            var xSpeed = (int)(velocity * directionMultiplier.Item1 * velocityRatio.Item1 * highestMouseVelocity);
            var ySpeed = (int)(velocity * directionMultiplier.Item2 * velocityRatio.Item2 * highestMouseVelocity);

            // Sent fire-and-forget with zero zoom, so the next tick does not wait for this command
            // to finish.
            DoPtz(p => p.HandleJoystickData(xSpeed, ySpeed, 0, 0), UserPlaybackAction.PtzJoystickPanning).RunAsync();
        }
    }
}
