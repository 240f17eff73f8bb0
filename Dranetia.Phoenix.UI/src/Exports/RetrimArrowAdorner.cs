/*
 * Draws a small arrow image just to the right of a list box item, centered vertically, in the
 * coordinate space of the adorned element. OnRender uses a destination rectangle override when one
 * is set. Otherwise it computes the rectangle from the current item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dranetia.Phoenix.UI.Exports
{
    public class RetrimArrowAdorner : Adorner
    {
        public const int HEIGHT = 16;
        public const int WIDTH = 9;

        public const double ANIMATION_MS = 500;

        private ListBoxItem _item;
        private RectAnimation _animation;
        private Rect? _destinationOverride;

        /// <summary>
        /// Looked up in the application resources once for each adorner; the result is null if the
        /// resource is not an ImageSource.
        /// </summary>
        public ImageSource Image { get; } = Application.Current.FindResource( "TriangleRt4x6ActiveADisabledImage" ) as ImageSource;

        public RetrimArrowAdorner( UIElement adornedElement, ListBoxItem item )
            : base( adornedElement )
        {
            _item = item;
        }

        public ListBoxItem Item
        {
            get { return _item; }
            set
            {
                // InvalidateVisual queues a redraw against the new item. The animation is built
                // while _item still holds the old item.
                if ( _item != value )
                {
                    InvalidateVisual();
                    BeginTransitionAnimation( _item, value );
                    _item = value;
                }
            }
        }

        private Rect? DestinationOverride
        {
            get { return _destinationOverride; }
            set
            {
                if ( _destinationOverride != value )
                {
                    _destinationOverride = value;
                }
            }
        }

        private void BeginTransitionAnimation( ListBoxItem oldItem, ListBoxItem newItem )
        {
            // No animation is built when either end is missing, such as for the first item
            // assignment.
            if ( oldItem == null || newItem == null )
            {
                return;
            }

            Rect oldRect = CalculateDestinationRect( oldItem );
            Rect newRect = CalculateDestinationRect( newItem );

            // Runs from the old arrow position to the new one over ANIMATION_MS, easing in and out
            // over the first and last quarter.
            _animation = new RectAnimation(
                oldRect,
                newRect,
                new System.Windows.Duration( System.TimeSpan.FromMilliseconds( ANIMATION_MS ) ) );
            _animation.AccelerationRatio = 0.25;
            _animation.DecelerationRatio = 0.25;
        }

        public Rect CalculateDestinationRect( ListBoxItem item )
        {
            Point pt = item.TranslatePoint( new Point( 0, 0 ), AdornedElement );
            // Example: an item at (10, 20) that is 200 wide and 40 high gives x 210 and y 20 + 20
            // - 8 = 32, with size 10 by 16; HEIGHT / 2 is integer division.
            Rect r = new Rect(
                pt.X + item.ActualWidth,
                pt.Y + (item.ActualHeight / 2) - (HEIGHT / 2),
                WIDTH + 1,
                HEIGHT );
            return r;
        }

        protected override void OnRender( DrawingContext drawingContext )
        {
            Rect r = DestinationOverride ?? CalculateDestinationRect( _item );
            drawingContext.DrawImage( Image, r );
        }
    }
}
