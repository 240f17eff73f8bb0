/*
 * Pans a camera when the user grabs the picture with the left button and drags it, but only inside
 * the part of the cell that the split-cell layout marks as PTZ-able. A press there starts a drag,
 * and each move sends the drag from the previous cursor position to the new one, measured inside
 * the draggable region. Presses outside that part, and presses released without movement or within
 * 125 ms, go to click-to-center instead. The press and move handlers set _isActive and
 * _hasCursorMoved, and TurnOff clears them.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Util;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseGrabAndDragPtzCapability : BaseMousePtzCapability
    {
        private readonly IScheduler _uiScheduler;
        private bool _isActive;
        private Point _previousCursorLocation;
        private DateTime _lastLeftMouseButtonDownTime = DateTime.MinValue;
        private bool _isOverBottomSubCell;
        private bool _hasCursorMoved;
        private readonly MouseClickToCenterCapability _clickToCenterCapability;
        /// <summary>
        /// A release sooner than this after the press counts as a click, even if the cursor moved.
        /// </summary>
        private static readonly TimeSpan MINIMUM_MOUSE_BUTTON_DOWN_UP_INTERVAL = TimeSpan.FromMilliseconds(125);

        public MouseGrabAndDragPtzCapability(ICanMousePtz mousePtzAble, IScheduler uiScheduler, MouseClickToCenterCapability clickToCenterCapability)
            : base(mousePtzAble)
        {
            _uiScheduler = uiScheduler;
            _clickToCenterCapability = clickToCenterCapability;
        }

        /// <summary>
        /// Stays manageable for the whole drag, even if PTZ stops being available partway through.
        /// </summary>
        public override bool IsMouseAbleToBeManaged => _isActive || IsPtzAvailable;

        public override bool Active => _isActive;

        public override bool IsReadyForMouseAction => _isOverBottomSubCell;

        /// <summary>
        /// The press time and the moved flag are reset first because OnMouseLeftButtonUp compares
        /// against both. If the source is not an input element, nothing is captured and false is
        /// returned.
        /// </summary>
        public override Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            bool handled = false;
            _hasCursorMoved = false;
            _lastLeftMouseButtonDownTime = DateTime.Now;
            if (eventArgs.Source is IInputElement inputElement)
            {
                var point = eventArgs.GetPosition(inputElement);

                if (IsOverPtzAblePortion(point))
                {
                    _isOverBottomSubCell = true;
                    _previousCursorLocation = point;
                    _isActive = true;
                    FireMouseCaptured();
                    handled = true;
                }
                else
                {
                    // Outside the PTZ-able portion the press belongs to click-to-center, and its
                    // result is passed back unchanged.
                    return _clickToCenterCapability.OnMouseLeftButtonDown(eventArgs);
                }
            }

            return Task.FromResult(handled);
        }

        public override async Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            var handled = false;
            if(_isActive)
            {
                // A click is assumed when no move was applied or the release came within 125 ms. A
                // left-down event is built from the up event so click-to-center sees a full press
                // and release. Its up handler runs only if it accepted the down.
                if((!_hasCursorMoved) || ((DateTime.Now - _lastLeftMouseButtonDownTime) < MINIMUM_MOUSE_BUTTON_DOWN_UP_INTERVAL))
                {
                    var mouseDownHandled = await _clickToCenterCapability.OnMouseLeftButtonDown(new MouseButtonEventArgs(eventArgs.MouseDevice, eventArgs.Timestamp, MouseButton.Left));
                    if(mouseDownHandled)
                    {
                        mouseDownHandled = await _clickToCenterCapability.OnMouseLeftButtonUp(eventArgs);
                    }
                    handled = mouseDownHandled;
                }
                else
                {
                    handled = true;
                }

                // The drag ends before the cursor is chosen. The cursor then follows the last
                // hover state: a grabber over the PTZ-able portion, the default cursor otherwise.
                await TurnOff();

                if(IsReadyForMouseAction)
                {
                    Cursor = CursorHelper.GrabberCursor;
                }
                else
                {
                    ResetCursor();
                }

                var _ = eventArgs.Source;
            }
            return handled;
        }

        /// <summary>
        /// Updates hover state and cursor only, and only for Border sources. No PTZ command is
        /// sent.
        /// </summary>
        public override void NotifyMouseMove(MouseEventArgs eventArgs) 
        {
            if (eventArgs?.Source is IInputElement inputElement && inputElement is Border)
            {
                var point = eventArgs.GetPosition(inputElement);

                _isOverBottomSubCell = IsOverPtzAblePortion(point);

                if(_isActive)
                {
                    Cursor = CursorHelper.GrabberClickCursor;
                }
                else
                {
                    Cursor = CursorHelper.GrabberCursor;
                }
            }
        }

        public override async Task<bool> OnMouseMove(MouseEventArgs eventArgs)
        {
            bool handled = false;
            if (eventArgs?.Source is IInputElement inputElement && inputElement is Border)
            {
                var viewSize = (MousePtzAble as Interfaces.Dimensions.IHaveSize).GetSize();
                var cursorLocation = eventArgs.GetPosition(inputElement);

                // An unchanged position is reported as handled without sending a zero-length drag.
                if (cursorLocation.Equals(_previousCursorLocation))
                {
                    return true;
                }

                if (!_isActive && IsOverPtzAblePortion(cursorLocation))
                {
                    await _clickToCenterCapability.OnMouseLeaveView(eventArgs);
                }

                if(_isActive)
                {
                    var startX = _previousCursorLocation.X;
                    // Y is shifted into the bottom draggable region. For example, a 400-high view
                    // with a 300-high bottom sub-cell has an offset of 100, so cursor Y 250
                    // becomes 150. X is not shifted because the region spans the full width.
                    var startY = TranslateYToDraggableRegion(_previousCursorLocation, viewSize);

                    var endX = cursorLocation.X;
                    var endY = TranslateYToDraggableRegion(cursorLocation, viewSize);

                    var width = viewSize.Width;
                    var height = GetHeightOfDraggableRegion(viewSize);

                    var dragStart = new Point(startX, startY);
                    var dragEnd = new Point(endX, endY);
                    var size = new Size(width, height);

                    var startInPercents = size.GetPointInPercentages(dragStart);
                    var endInPercents = size.GetPointInPercentages(dragEnd);

                    await DoPtz(p => p.Drag.Drag(startInPercents, endInPercents, false), UserPlaybackAction.PtzPanning);
                
                    handled = true;
                    _hasCursorMoved = true;
                    // The stored position is updated only after the drag, so each move sends just
                    // the step since the previous event.
                    _previousCursorLocation = cursorLocation;
                }
            }
            return handled;
        }

        public override Task TurnOff()
        {
            _isActive = false;
            _hasCursorMoved = false;
            Cursor = CursorHelper.GrabberCursor;

            FireMouseReleased();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Converts the point to fractions of the whole view before asking the split cell; for
        /// example, (200, 300) in a 400×400 view becomes (0.5, 0.75).
        /// </summary>
        private bool IsOverPtzAblePortion(Point point)
        {
            var viewSize = (MousePtzAble as Interfaces.Dimensions.IHaveSize).GetSize();
            var pointInPercents = new Point(point.X/viewSize.Width, point.Y/viewSize.Height);

            return (MousePtzAble as ICanPtz).PtzController.SplitCell.IsPointInPtzableView(pointInPercents);
        }

        private double GetHeightOfDraggableRegion(Size viewSize)
        {
            var bottomSubCellHeight = (MousePtzAble as ICanPtz).PtzController.SplitCell.GetHeightOfBottomSubCell(viewSize);
            // A height of 0 means there is no bottom sub-cell, so the whole view is draggable and
            // the Y offset becomes 0.
            if (bottomSubCellHeight == 0)
            {
                return viewSize.Height;
            }

            return bottomSubCellHeight;
        }

        private double TranslateYToDraggableRegion(Point point, Size viewSize)
        {
            return point.Y - (viewSize.Height - GetHeightOfDraggableRegion(viewSize));
        }

    }
}
