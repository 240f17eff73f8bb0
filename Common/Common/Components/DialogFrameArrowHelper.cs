using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Places the source's popup beside its target and turns the dialog frame's arrow toward the
    /// target each time the popup opens.
    /// </summary>
    public class DialogFrameArrowHelper
    {
        private readonly IDialogFrameArrowHelperSource _source;

        public DialogFrameArrowHelper(IDialogFrameArrowHelperSource source)
        {
            _source = source;
        }

        /// <summary>
        /// Call after the source's components exist (after InitializeComponent).
        /// </summary>
        public void Initialize()
        {
            var popup = _source.Popup;
            if (popup == null)
            {
                return;
            }

            popup.PlacementTarget = _source.PopupPlacementTarget;
            popup.Placement = _source.PopupPlacement;
            popup.HorizontalOffset = _source.HorizontalOffset;
            popup.VerticalOffset = _source.VerticalOffset;
            popup.Opened += (s, e) => UpdateArrow();
        }

        private void UpdateArrow()
        {
            var frame = _source.DialogFrame;
            var target = _source.PopupPlacementTarget;
            if (frame == null)
            {
                return;
            }

            // The arrow sits on the side of the frame that faces the target.
            switch (_source.PopupPlacement)
            {
                case PlacementMode.Top:
                    frame.ArrowSide = Dock.Bottom;
                    break;
                case PlacementMode.Left:
                    frame.ArrowSide = Dock.Right;
                    break;
                case PlacementMode.Right:
                    frame.ArrowSide = Dock.Left;
                    break;
                default:
                    frame.ArrowSide = Dock.Top;
                    break;
            }

            bool horizontalSide = frame.ArrowSide == Dock.Top || frame.ArrowSide == Dock.Bottom;
            double targetLength = horizontalSide ? target?.ActualWidth ?? 0 : target?.ActualHeight ?? 0;
            double frameLength = horizontalSide ? frame.ActualWidth : frame.ActualHeight;

            if (_source.CenterPopupOnArrow)
            {
                // Centre the popup on the target, with the arrow in the middle of the frame.
                double shift = (targetLength - frameLength) / 2;
                if (horizontalSide)
                {
                    _source.Popup.HorizontalOffset = _source.HorizontalOffset + shift;
                }
                else
                {
                    _source.Popup.VerticalOffset = _source.VerticalOffset + shift;
                }

                frame.ArrowOffset = frameLength / 2 + (horizontalSide ? _source.ArrowOffsetHorizontalTweak : -_source.ArrowOffsetVerticalTweak);
            }
            else
            {
                double inset = (horizontalSide ? _source.ArrowHorizontalInset : _source.ArrowVerticalInset) ?? targetLength / 2;
                frame.ArrowOffset = inset + (horizontalSide ? _source.ArrowOffsetHorizontalTweak : -_source.ArrowOffsetVerticalTweak);
            }
        }
    }
}
