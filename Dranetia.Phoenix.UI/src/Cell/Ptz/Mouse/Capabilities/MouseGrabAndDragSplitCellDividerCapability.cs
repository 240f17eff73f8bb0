/*
 * Lets the user drag the divider of a split cell up and down. Mouse moves passed to
 * NotifyMouseMove keep _isOverDivider current and set the cursor. A left press while over the
 * divider starts a drag and raises MouseCaptured, and moves during the drag write the divider
 * position, as a fraction of cell height, to the split-cell controller. A release or TurnOff ends
 * the drag and raises MouseReleased. Positions are read only from events whose source is a Border.
 */
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Dimensions;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseGrabAndDragSplitCellDividerCapability : BaseMousePtzCapability
    {
        /// <summary>
        /// Pixel margins: a drag nearer than 60 px to the top snaps the divider to 0, and one
        /// nearer than 90 px to the bottom snaps it to full height.
        /// </summary>
        public static readonly double MIN_DIVIDER_POS_FROM_TOP = 60;
        public static readonly double MAX_DIVIDER_POS_FROM_BOTTOM = 90;

        private readonly IScheduler _uiScheduler;

        private bool _isActive;
        private bool _isOverDivider;

        public override bool IsMouseAbleToBeManaged
        {
            get
            {
                // Managed and Active both mean a drag is in progress.
                return _isActive;
            }
        }

        public override bool Active
        {
            get
            {
                return _isActive;
            }
        }

        public override bool IsReadyForMouseAction
        {
            get
            {
                // Ready while the pointer is over the divider, whether or not a drag has started.
                return _isOverDivider;
            }
        }

        public MouseGrabAndDragSplitCellDividerCapability(ICanMousePtz mousePtzAble, IScheduler uiScheduler)
            : base(mousePtzAble)
        {
            _uiScheduler = uiScheduler;
        }

        public override Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            var bHandled = false;

            if (_isOverDivider)
            {
                _isActive = true;

                // Shows the gripping cursor for the whole drag.
                Cursor = CursorHelper.GrabberClickCursor;

                FireMouseCaptured();

                bHandled = true;
            }

            return Task.FromResult(bHandled);
        }

        public override Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            // Reports handled only when a drag was active; TurnOff is called either way and does
            // nothing when no drag is running.
            var bHandled = _isActive;

            TurnOff();

            return Task.FromResult(bHandled);
        }

        public override void NotifyMouseMove(MouseEventArgs eventArgs)
        {
            // Updates hover state on every move over a Border; when the mouse is neither dragging
            // nor over the divider, the cursor is left unchanged.
            if (eventArgs?.Source is IInputElement source && source is Border)
            {
                var position = eventArgs.GetPosition(source);
                _isOverDivider = IsOverDivider(position);
                if (_isActive)
                {
                    Cursor = CursorHelper.GrabberClickCursor;
                }
                else if (_isOverDivider)
                {
                    Cursor = CursorHelper.VerticalScaleCursor;
                }
            }
        }

        public override Task<bool> OnMouseMove(MouseEventArgs eventArgs)
        {
            var bHandled = false;

            var source = eventArgs?.Source as IInputElement;
            if (source is Border)
            {
                var position = eventArgs.GetPosition(source);

                // Moves change the divider only during a drag, and the result is always reported
                // as not handled.
                if (_isActive)
                {
                    var sizeProvider = MousePtzAble as IHaveSize;
                    var containerSize = sizeProvider.GetSize();

                    var ptzY = position.Y;

                    // Example with height 400: y=50 snaps to 0, y=200 gives 0.5, and y=320 is past
                    // 310, so it snaps to 400, giving 1.
                    if (position.Y < MIN_DIVIDER_POS_FROM_TOP)
                    {
                        ptzY = 0;
                    }
                    else if (position.Y > containerSize.Height - MAX_DIVIDER_POS_FROM_BOTTOM)
                    {
                        ptzY = containerSize.Height;
                    }

                    double normalizedY = ptzY / containerSize.Height;

                    MousePtzAble.PtzController.SplitCell.DividerPosition = normalizedY;
                }
            }

            return Task.FromResult(bHandled);
        }

        /// <summary>
        /// Ends a drag: clears the flag, restores the open-hand cursor and raises MouseReleased
        /// once; later calls do nothing.
        /// </summary>
        public override Task TurnOff()
        {
            if (_isActive)
            {
                _isActive = false;

                Cursor = CursorHelper.GrabberCursor;

                FireMouseReleased();
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Divides the point by the cell's width and height to get fractions of the cell, then asks
        /// the split-cell controller whether that point lies on the divider.
        /// </summary>
        private bool IsOverDivider(Point point)
        {
            var sizeProvider = MousePtzAble as IHaveSize;
            var containerSize = sizeProvider.GetSize();

            var normalizedX = point.X / containerSize.Width;
            var normalizedY = point.Y / containerSize.Height;

            var normalizedPoint = new Point(normalizedX, normalizedY);

            return MousePtzAble.PtzController.SplitCell.IsPointOnDivider(normalizedPoint);
        }
    }
}
