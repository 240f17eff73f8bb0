using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.UI.Util;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Draw indicator borders for docking screens
    /// </summary>
    public class DockIndicatorAdorner : Adorner
    {
        /// <summary>
        /// Pen thickness. The stroke is centred on the rectangle edge, so it is inset by half the
        /// width to stay inside the adorned bounds.
        /// </summary>
        private const int BORDER_WIDTH = 5;
        private const int ADORNER_WIDTH = 396;

        // keep track of which side to dock on
        private readonly PrimeDockPosition _side;

        /// <summary>
        /// Setup the adorners
        /// </summary>
        /// <param name="adornedElement"></param>
        /// <param name="side"></param>
        public DockIndicatorAdorner(UIElement adornedElement, PrimeDockPosition side)
            : base(adornedElement)
        {
            _side = side;
        }

        /// <summary>
        /// Draw the dock indicator border
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // With BORDER_WIDTH 5, borderHalf is 2.5 and height is ActualHeight - 5.
            double borderHalf = BORDER_WIDTH / 2.0;

            var height = this.ActualHeight - (borderHalf * 2);
            var top = borderHalf;

            // Left side
            if (_side == PrimeDockPosition.Left)
            {
                drawingContext.DrawRectangle(
                    brush: null,
                    pen: new Pen(brush: (SolidColorBrush)FindResource("DockIndicatorColorBrush"), thickness: BORDER_WIDTH),
                    rectangle: new Rect(borderHalf, top, ADORNER_WIDTH, height));
            }
            else
            {
                drawingContext.DrawRectangle(
                    brush: null,
                    pen: new Pen(brush: (SolidColorBrush)FindResource("DockIndicatorColorBrush"), thickness: BORDER_WIDTH),
                    rectangle: new Rect(this.ActualWidth - ADORNER_WIDTH - borderHalf, top, ADORNER_WIDTH, height));
            }
        }
    }
}
