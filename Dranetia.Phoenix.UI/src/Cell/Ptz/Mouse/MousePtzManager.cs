/*
 * Coordinates mouse-driven PTZ for a cell by routing mouse events to a set of capabilities that
 * AdjustCapabilitiesFor chooses from the data source. Button presses, releases and moves go
 * through a fixed priority: split-cell divider drag, grab-and-drag, velocity, then
 * click-to-center. The first capability that reports handling an event ends the chain. Enter,
 * leave and turn-off go to all capabilities at once. Moves are only recorded; a loop started on
 * left button down polls the latest event and forwards it when it changes, until it is cancelled.
 * Capability events drive mouse capture and cursor refresh.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse
{
    public class MousePtzManager : IDisposable
    {
        /// <summary>
        /// Wait between polls while the mouse has not moved or PTZ is unavailable; 33 ms gives
        /// about 30 polls a second.
        /// </summary>
        private static readonly TimeSpan STATIONARY_MOUSE_DELAY = TimeSpan.FromMilliseconds(33);
        /// <summary>
        /// A capability PropertyChanged carrying this name triggers RefreshCursor.
        /// </summary>
        private static readonly string CURSOR_PROPERTY_NAME = nameof(Cursor);
        
        private readonly IScheduler _uiScheduler;
        private readonly IDispatcher _dispatcher;
        private readonly ICanMousePtz _mousePtzAble;
        /// <summary>
        /// StopPtz replaces this after each cancel. A loop started on the next button down gets a
        /// live token, while every earlier loop stays cancelled.
        /// </summary>
        private CancellationTokenSource _ptzCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The swappable capability fields never hold null: they start as MouseNullPtzCapability
        /// placeholders, and Swap replaces them in place.
        /// </summary>
        private IMousePtzCapability _velocityPtzCapability;
        private IMousePtzCapability _grabAndDragSplitCellDividerCapability;
        private IMousePtzCapability _grabAndDragPtzCapability;

        /// <summary>
        /// Never swapped. This one instance is also passed into every grab-and-drag and velocity
        /// capability the manager creates.
        /// </summary>
        private readonly MouseClickToCenterCapability _clickToCenterCapability;
        private IMousePtzCapability _mouseWheelZoomCapability;

        /// <summary>
        /// Holds the event the loop last processed. It is compared by reference with
        /// _currentMouseEventArgs, which OnMouseMove overwrites, to tell whether the mouse has
        /// moved since.
        /// </summary>
        private MouseEventArgs _lastMouseEventArgs;
        private MouseEventArgs _currentMouseEventArgs;
        /// <summary>
        /// The element given mouse capture, kept so the release goes to the same element even if
        /// later moves come from another source.
        /// </summary>
        private UIElement _capturedUIElement;

        public event EventHandler MouseCaptured;
        public event EventHandler MouseReleased;
        
        /// <summary>
        /// The wheel zoom capability is not consulted here.
        /// </summary>
        public bool IsMouseAbleToBeManaged => _velocityPtzCapability.IsMouseAbleToBeManaged ||
                                              _grabAndDragSplitCellDividerCapability.IsMouseAbleToBeManaged ||
                                              _grabAndDragPtzCapability.IsMouseAbleToBeManaged ||
                                              _clickToCenterCapability.IsMouseAbleToBeManaged;

        private bool IsInPtzMode => _mousePtzAble.IsPtzStatus;

        /// <summary>
        /// True only when the cell supports PTZ and either PTZ mode is on or mouse PTZ is always
        /// on.
        /// </summary>
        private bool IsPtzAvailable => _mousePtzAble.IsPtzAvailable && (IsInPtzMode || _mousePtzAble.IsMousePtzAlwaysOn);

        /// <summary>
        /// Only the click-to-center capability is hooked up here. The placeholders get no handlers;
        /// each real capability is hooked when Swap installs it.
        /// </summary>
        public MousePtzManager(ICanMousePtz mousePtzAble, IScheduler uiScheduler, IDispatcher dispatcher)
        {
            _mousePtzAble = mousePtzAble;
            _uiScheduler = uiScheduler;
            _dispatcher = dispatcher;
            _velocityPtzCapability = new MouseNullPtzCapability(mousePtzAble);
            _grabAndDragSplitCellDividerCapability = new MouseNullPtzCapability(mousePtzAble);
            _grabAndDragPtzCapability = new MouseNullPtzCapability(mousePtzAble);

            _clickToCenterCapability = new MouseClickToCenterCapability(_mousePtzAble, _uiScheduler);
            Initialize(_clickToCenterCapability);

            _mouseWheelZoomCapability = new MouseNullPtzCapability(mousePtzAble);
        }

        /// <summary>
        /// Immersive sources get divider drag, grab-and-drag and cursor-anchored wheel zoom, with
        /// no velocity control. The two drag capabilities are kept if already of the right type, so
        /// a repeat call does not reset them, while velocity and wheel zoom are always recreated.
        /// Other sources get fresh instances of every swapped capability on each call.
        /// </summary>
        public void AdjustCapabilitiesFor(ISerDataSource dataSource)
        {
            if (dataSource.DeviceInfo.IsImmersive)
            {
                if (!(_grabAndDragSplitCellDividerCapability is MouseGrabAndDragSplitCellDividerCapability))
                {
                    Swap(ref _grabAndDragSplitCellDividerCapability, new MouseGrabAndDragSplitCellDividerCapability(_mousePtzAble, _uiScheduler));
                }

                if (!(_grabAndDragPtzCapability is MouseGrabAndDragPtzCapability))
                {
                    Swap(ref _grabAndDragPtzCapability, new MouseGrabAndDragPtzCapability(_mousePtzAble, _uiScheduler, _clickToCenterCapability));
                }

                Swap(ref _velocityPtzCapability, new MouseNullPtzCapability(_mousePtzAble));
                Swap(ref _mouseWheelZoomCapability, new MouseWheelZoomOnCursorCapability(_mousePtzAble));
            }
            else
            {
                Swap(ref _grabAndDragSplitCellDividerCapability, new MouseNullPtzCapability(_mousePtzAble));
                // Velocity control is used only for a PTZ source whose primary controller is
                // active; any other source falls back to grab-and-drag.
                if (dataSource.IsPTZ && _mousePtzAble.IsPrimaryControllerActive)
                {
                    Swap(ref _grabAndDragPtzCapability, new MouseNullPtzCapability(_mousePtzAble));
                    Swap(ref _velocityPtzCapability, new MouseVelocityPtzCapability(_mousePtzAble, _uiScheduler, _clickToCenterCapability));
                }
                else
                {
                    Swap(ref _grabAndDragPtzCapability, new MouseGrabAndDragPtzCapability(_mousePtzAble, _uiScheduler, _clickToCenterCapability));
                    Swap(ref _velocityPtzCapability, new MouseNullPtzCapability(_mousePtzAble));
                }

                Swap(ref _mouseWheelZoomCapability, new MouseWheelZoomCapability(_mousePtzAble));
            }
        }

        /// <summary>
        /// Ignored when PTZ is unavailable; otherwise forwarded to the shared click-to-center
        /// capability.
        /// </summary>
        internal void CenterOnPoint(Point pointInPixels, CenterOnPointMode mode = CenterOnPointMode.Position)
        {
            if (IsPtzAvailable)
            {
                _clickToCenterCapability.CenterOnPoint(pointInPixels, mode);
            }
        }

        /// <summary>
        /// The polling loop is started through RunAsync before the location check and is not
        /// awaited. It therefore also runs for presses on hover controls or the camera label, until
        /// StopPtz cancels it. Each capability returns whether it took the press; false passes the
        /// press to the next one in priority order.
        /// </summary>
        public async Task OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            if (IsPtzAvailable)
            {
                var cancellationToken = _ptzCancellationTokenSource.Token;
                PtzLoop(cancellationToken).RunAsync();
                
                if (IsClickAllowedAtLocation(eventArgs))
                {
                    if (!await _grabAndDragSplitCellDividerCapability.OnMouseLeftButtonDown(eventArgs))
                    {
                        if (!await _grabAndDragPtzCapability.OnMouseLeftButtonDown(eventArgs))
                        {
                            if (!await _velocityPtzCapability.OnMouseLeftButtonDown(eventArgs))
                            {
                                await _clickToCenterCapability.OnMouseLeftButtonDown(eventArgs);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// StopPtz runs first, so the loop ends even when PTZ is unavailable or the release is on
        /// an overlay. The chain stops at the first capability that reports handling the release,
        /// and that result is returned; false means none handled it.
        /// </summary>
        public async Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            StopPtz();

            if (IsPtzAvailable && IsClickAllowedAtLocation(eventArgs))
            {
                return await _grabAndDragSplitCellDividerCapability.OnMouseLeftButtonUp(eventArgs) ||
                       await _grabAndDragPtzCapability.OnMouseLeftButtonUp(eventArgs) ||
                       await _velocityPtzCapability.OnMouseLeftButtonUp(eventArgs) ||
                       await _clickToCenterCapability.OnMouseLeftButtonUp(eventArgs);
            }

            return false;
        }

        /// <summary>
        /// Capabilities do not receive the move here. Storing the event is what lets PtzLoop see
        /// the movement and call DoMousePtz; only the two drag capabilities are notified right
        /// away.
        /// </summary>
        public void OnMouseMove(MouseEventArgs eventArgs)
        {
            _currentMouseEventArgs = eventArgs;

            _grabAndDragSplitCellDividerCapability.NotifyMouseMove(eventArgs);
            _grabAndDragPtzCapability.NotifyMouseMove(eventArgs);
        }

        /// <summary>
        /// All five capabilities turn off concurrently, and the cursor is refreshed only after
        /// every one has finished.
        /// </summary>
        public async Task TurnOffMousePtz()
        {
            StopPtz();

            await Task.WhenAll(
                _grabAndDragSplitCellDividerCapability.TurnOff(),
                _grabAndDragPtzCapability.TurnOff(),
                _velocityPtzCapability.TurnOff(),
                _clickToCenterCapability.TurnOff(),
                _mouseWheelZoomCapability.TurnOff());
            RefreshCursor();
        }

        /// <summary>
        /// Only the wheel zoom capability sees wheel events, whatever the PTZ state; its answer
        /// says whether the event was handled.
        /// </summary>
        public Task<bool> OnMouseWheel(MouseWheelEventArgs eventArgs)
        {
            return _mouseWheelZoomCapability.OnMouseWheel(eventArgs);
        }

        public Task OnMouseEnterView(MouseEventArgs eventArgs)
        {
            return Task.WhenAll(
                _grabAndDragSplitCellDividerCapability.OnMouseEnterView(eventArgs),
                _grabAndDragPtzCapability.OnMouseEnterView(eventArgs),
                _velocityPtzCapability.OnMouseEnterView(eventArgs),
                _clickToCenterCapability.OnMouseEnterView(eventArgs),
                _mouseWheelZoomCapability.OnMouseEnterView(eventArgs));
        }

        /// <summary>
        /// The cursor is refreshed before the capabilities process the leave, so it reflects their
        /// state at that moment.
        /// </summary>
        public Task OnMouseLeaveView(MouseEventArgs eventArgs)
        {
            RefreshCursor();

            return Task.WhenAll(
                _grabAndDragSplitCellDividerCapability.OnMouseLeaveView(eventArgs),
                _grabAndDragPtzCapability.OnMouseLeaveView(eventArgs),
                _velocityPtzCapability.OnMouseLeaveView(eventArgs),
                _clickToCenterCapability.OnMouseLeaveView(eventArgs),
                _mouseWheelZoomCapability.OnMouseLeaveView(eventArgs));
        }

        /// <summary>
        /// Cancels the loop, then disposes and unhooks all five capabilities.
        /// </summary>
        public void Dispose()
        {
            StopPtz();
            
            Dispose(_grabAndDragSplitCellDividerCapability);
            Dispose(_grabAndDragPtzCapability);
            Dispose(_velocityPtzCapability);
            Dispose(_clickToCenterCapability);
            Dispose(_mouseWheelZoomCapability);
        }

        /// <summary>
        /// A capability that is actively dragging or moving wins first, then one that is ready for
        /// an action, then zoom-to-box shows a cross, then click-to-center. If PTZ is unavailable
        /// or nothing matches, the arrow is shown. For example, if divider drag is only ready but
        /// grab-and-drag is active, the grab-and-drag cursor is used.
        /// </summary>
        public void RefreshCursor()
        {
            var cursor = Cursors.Arrow;
            if (IsPtzAvailable)
            {
                if (_grabAndDragSplitCellDividerCapability.Active)
                {
                    cursor = _grabAndDragSplitCellDividerCapability.Cursor;
                }
                else if (_grabAndDragPtzCapability.Active)
                {
                    cursor = _grabAndDragPtzCapability.Cursor;
                }
                else if (_velocityPtzCapability.Active)
                {
                    cursor = _velocityPtzCapability.Cursor;
                }
                else if (_grabAndDragSplitCellDividerCapability.IsReadyForMouseAction)
                {
                    cursor = _grabAndDragSplitCellDividerCapability.Cursor;
                }
                else if (_grabAndDragPtzCapability.IsReadyForMouseAction)
                {
                    cursor = _grabAndDragPtzCapability.Cursor;
                }
                else if (_mousePtzAble.IsZoomToBoxActive)
                {
                    cursor = Cursors.Cross;
                }
                else if (_clickToCenterCapability.IsReadyForMouseAction)
                {
                    cursor = _clickToCenterCapability.Cursor;
                }
            }

            CursorHelper.OverrideCursor(cursor);
        }

        /// <summary>
        /// The loop checks cancellation only at the top of each iteration, so a move or delay
        /// already under way finishes first.
        /// </summary>
        private void StopPtz()
        {
            _ptzCancellationTokenSource.Cancel();
            _ptzCancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Example: after button down with the mouse still, both fields hold the same event and the
        /// loop sleeps 33 ms per pass. The next OnMouseMove stores a new event, so the following
        /// pass forwards it, and DoMousePtz records it as the last one.
        /// </summary>
        private async Task PtzLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (_lastMouseEventArgs == _currentMouseEventArgs)
                {
                    await Task.Delay(STATIONARY_MOUSE_DELAY);
                }
                else
                {
                    await DoMousePtz(_currentMouseEventArgs);
                }
            }
        }

        /// <summary>
        /// Uses the same priority chain as button down and re-checks PTZ availability on every
        /// call.
        /// </summary>
        private async Task DoMousePtz(MouseEventArgs eventArgs)
        {
            if (IsPtzAvailable)
            {
                if (!await _grabAndDragSplitCellDividerCapability.OnMouseMove(eventArgs))
                {
                    if (!await _grabAndDragPtzCapability.OnMouseMove(eventArgs))
                    {
                        if (!await _velocityPtzCapability.OnMouseMove(eventArgs))
                        {
                            await _clickToCenterCapability.OnMouseMove(eventArgs);
                        }
                    }
                }

                // Updated only while PTZ is available. Otherwise the loop keeps calling this
                // after a short delay until it is cancelled.
                _lastMouseEventArgs = eventArgs;
            }
            else
            {
                // Without this delay the loop would spin, because _lastMouseEventArgs stays
                // different from the current event.
                await Task.Delay(STATIONARY_MOUSE_DELAY);
            }
        }

        /// <summary>
        /// The old capability is disposed and unhooked before the new one is stored and hooked, so
        /// events from the replaced object no longer reach this manager.
        /// </summary>
        private void Swap(ref IMousePtzCapability capability, IMousePtzCapability newCapability)
        {
            Dispose(capability);
            capability = newCapability;
            Initialize(capability);
        }

        private void Initialize(IMousePtzCapability capability)
        {
            capability.MouseCaptured += MousePtzCapability_MouseCaptured;
            capability.MouseReleased += MousePtzCapability_MouseReleased;
            capability.PropertyChanged += MousePtzCapability_PropertyChanged;
        }

        /// <summary>
        /// Disposes before removing the handlers, so events the capability raises while disposing
        /// still reach this manager.
        /// </summary>
        private void Dispose(IMousePtzCapability capability)
        {
            capability.Dispose();
            capability.MouseCaptured -= MousePtzCapability_MouseCaptured;
            capability.MouseReleased -= MousePtzCapability_MouseReleased;
            capability.PropertyChanged -= MousePtzCapability_PropertyChanged;
        }

        /// <summary>
        /// Captures the element that raised the latest mouse move; if no move has been seen yet,
        /// nothing is captured. The capture call runs through the dispatcher.
        /// </summary>
        private void MousePtzCapability_MouseCaptured(object sender, EventArgs e)
        {
            _capturedUIElement = _currentMouseEventArgs?.Source as UIElement;
            _dispatcher.Dispatch(() => _capturedUIElement?.CaptureMouse());

            MouseCaptured?.Invoke(this, EventArgs.Empty);
        }

        private void MousePtzCapability_MouseReleased(object sender, EventArgs e)
        {
            // Releases capture on the element stored at capture time.
            _dispatcher.Dispatch(() => _capturedUIElement?.ReleaseMouseCapture());

            MouseReleased?.Invoke(this, EventArgs.Empty);
        }

        private void MousePtzCapability_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to other properties are ignored.
            if (e.PropertyName.Equals(CURSOR_PROPERTY_NAME))
            {
                RefreshCursor();
            }
        }

        /// <summary>
        /// Returns false when the original source lies inside a CellHoverControlsView or a
        /// CellCameraNameLabel, so presses and releases there reach no capability. OriginalSource
        /// must be a DependencyObject, or the cast throws InvalidCastException.
        /// </summary>
        private bool IsClickAllowedAtLocation(MouseEventArgs eventArgs)
        {
            var originalSource = (DependencyObject)eventArgs.OriginalSource;
            var cellHoverControlsParent = originalSource.FindVisualParent<CellHoverControlsView>();
            var cameraLabelParent = originalSource.FindVisualParent<CellCameraNameLabel>();
            return cellHoverControlsParent == null && cameraLabelParent == null;
        }
    }
}
