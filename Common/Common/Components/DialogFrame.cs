using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A framed box around its content with a small arrow on one side, pointing at what the box is
    /// about; ArrowSide picks the side and ArrowOffset the distance along it.
    /// </summary>
    public class DialogFrame : ContentControl
    {
        /// <summary>
        /// How far the arrow sticks out from the box, and half the width of its base.
        /// </summary>
        private const double ARROW_SIZE = 8;

        /// <summary>
        /// The side changes which axis gets the arrow's extra room, so it affects measure as well
        /// as render.
        /// </summary>
        public static readonly DependencyProperty ArrowSideProperty = DependencyProperty.Register(
            nameof(ArrowSide), typeof(Dock), typeof(DialogFrame),
            new FrameworkPropertyMetadata(Dock.Bottom, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The offset only moves the arrow inside the strip, so only render is affected.
        /// </summary>
        public static readonly DependencyProperty ArrowOffsetProperty = DependencyProperty.Register(
            nameof(ArrowOffset), typeof(double), typeof(DialogFrame),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

        public DialogFrame()
        {
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
        }

        public Dock ArrowSide
        {
            get => (Dock)GetValue(ArrowSideProperty);
            set => SetValue(ArrowSideProperty, value);
        }

        /// <summary>
        /// NaN puts the arrow in the middle of its side.
        /// </summary>
        public double ArrowOffset
        {
            get => (double)GetValue(ArrowOffsetProperty);
            set => SetValue(ArrowOffsetProperty, value);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            // Example: content of 100×50 with the arrow at the bottom asks for 100×58.
            return IsVertical ? new Size(size.Width, size.Height + ARROW_SIZE) : new Size(size.Width + ARROW_SIZE, size.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (VisualChildrenCount > 0 && GetVisualChild(0) is UIElement child)
            {
                // Content gets only the box, so it never covers the arrow strip.
                child.Arrange(FrameRect(arrangeBounds));
            }

            return arrangeBounds;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var frame = FrameRect(RenderSize);
            var pen = new Pen(BorderBrush, 1);
            drawingContext.DrawRectangle(Background, pen, frame);

            bool vertical = IsVertical;
            double length = vertical ? frame.Width : frame.Height;
            // The offset counts from the start of the arrow's side. Example: a frame 200 wide with
            // NaN puts the tip at x 100 and the base from 92 to 108.
            double offset = double.IsNaN(ArrowOffset) ? length / 2 : ArrowOffset;
            Point tip, left, right;
            switch (ArrowSide)
            {
                case Dock.Top:
                    tip = new Point(frame.Left + offset, 0);
                    left = new Point(tip.X - ARROW_SIZE, frame.Top);
                    right = new Point(tip.X + ARROW_SIZE, frame.Top);
                    break;
                case Dock.Left:
                    tip = new Point(0, frame.Top + offset);
                    left = new Point(frame.Left, tip.Y - ARROW_SIZE);
                    right = new Point(frame.Left, tip.Y + ARROW_SIZE);
                    break;
                case Dock.Right:
                    tip = new Point(RenderSize.Width, frame.Top + offset);
                    left = new Point(frame.Right, tip.Y - ARROW_SIZE);
                    right = new Point(frame.Right, tip.Y + ARROW_SIZE);
                    break;
                // Bottom, and any other value, ends up here, the same as the default in FrameRect.
                default:
                    tip = new Point(frame.Left + offset, RenderSize.Height);
                    left = new Point(tip.X - ARROW_SIZE, frame.Bottom);
                    right = new Point(tip.X + ARROW_SIZE, frame.Bottom);
                    break;
            }

            var arrow = new StreamGeometry();
            using (var context = arrow.Open())
            {
                context.BeginFigure(left, true, true);
                context.LineTo(tip, true, false);
                context.LineTo(right, true, false);
            }

            // The arrow is filled with the box's background, so it reads as part of the box.
            drawingContext.DrawGeometry(Background, pen, arrow);
        }

        private bool IsVertical => ArrowSide == Dock.Top || ArrowSide == Dock.Bottom;

        /// <summary>
        /// The box without the strip the arrow takes.
        /// </summary>
        private Rect FrameRect(Size size)
        {
            switch (ArrowSide)
            {
                case Dock.Top:
                    return new Rect(0, ARROW_SIZE, size.Width, System.Math.Max(size.Height - ARROW_SIZE, 0));
                case Dock.Left:
                    return new Rect(ARROW_SIZE, 0, System.Math.Max(size.Width - ARROW_SIZE, 0), size.Height);
                case Dock.Right:
                    return new Rect(0, 0, System.Math.Max(size.Width - ARROW_SIZE, 0), size.Height);
                default:
                    return new Rect(0, 0, size.Width, System.Math.Max(size.Height - ARROW_SIZE, 0));
            }
        }
    }
}
