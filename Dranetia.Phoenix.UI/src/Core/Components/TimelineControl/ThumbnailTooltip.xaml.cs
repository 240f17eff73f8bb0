/*
 * Shows a floating thumbnail preview above a timeline element and positions it horizontally by the
 * mouse. DisplayThumbnailTooltip sets the element and visibility, then starts a 30-second
 * auto-close timer whose tick calls HideThumbnailTooltip. UpdateThumbnailTooltipPosition takes
 * mouse event arguments and places the panel and its arrow within the canvas, only while the
 * tooltip is visible and has an element. The control is its own DataContext, so its XAML binds
 * directly to IsThumbnailTooltipVisible and Thumbnail.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    /// <summary>
    /// Interaction logic for ThumbnailTooltip.xaml
    /// </summary>
    public partial class ThumbnailTooltip : UserControl
    {
        /// <summary>
        /// Extra gap between the arrow and the top of the hovered element, added to the arrow
        /// height when placing the panel's bottom edge.
        /// </summary>
        private const double CLIP_BORDER_HEIGHT = 6;
        /// <summary>
        /// A measured width of exactly 4 is treated as not yet laid out, and this width is used
        /// instead in the edge calculations.
        /// </summary>
        private const double THUMBNAIL_MIN_WIDTH = 110;
        private const double THUMBNAIL_TOOLTIP_PANEL_MIN_WIDTH = 4;

        /// <summary>
        /// Hides the tooltip after 30 seconds unless HideThumbnailTooltip runs first.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _thumbnailTooltipAutoCloseTimer = new System.Windows.Threading.DispatcherTimer
        {
            Interval = new System.TimeSpan(0, 0, 0, 30, 0),
            IsEnabled = false
        };


        public ThumbnailTooltip()
        {
            InitializeComponent();
            // The control serves as its own DataContext, so its XAML binds to its own properties.
            DataContext = this;

            _thumbnailTooltipAutoCloseTimer.Tick += (o, eventArgs) =>
            {
                HideThumbnailTooltip();
            };
        }

        #region IsThumbnailTooltipVisible Property

        public bool IsThumbnailTooltipVisible
        {
            get { return (bool)GetValue(IsThumbnailTooltipVisibleProperty); }
            set { SetValue(IsThumbnailTooltipVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsThumbnailTooltipVisibleProperty =
            DependencyProperty.Register("IsThumbnailTooltipVisible", typeof (bool), typeof (ThumbnailTooltip),
                                        new UIPropertyMetadata(false));

        #endregion

        #region Thumbnail Property

        public UIElement Thumbnail
        {
            get { return (UIElement)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        public static readonly DependencyProperty ThumbnailProperty =
            DependencyProperty.Register(
            "Thumbnail",
            typeof(UIElement),
            typeof(ThumbnailTooltip),
            new UIPropertyMetadata(null));

        #endregion


        /// <summary>
        /// Keeps the panel inside the canvas. It is pinned to the right or left edge when centring
        /// it on the pointer would overflow; otherwise it is centred on the pointer with the arrow
        /// centred under it.
        /// </summary>
        public void UpdateThumbnailTooltipPosition(MouseEventArgs e)
        {
            if (Thumbnail == null)
            {
                return;
            }

             if (!IsThumbnailTooltipVisible) { return; }

            var timelineClipLocation = Thumbnail.TranslatePoint(new System.Windows.Point(0, 0), thumbnailTooltipCanvas);

            // The panel's bottom sits the arrow height plus 6 above the element's top. Example:
            // canvas height 300 and element top at Y 250 with an arrow height of 10 give a bottom
            // offset of 300 − 250 + 10 + 6 = 66.
            Canvas.SetBottom(thumbnailTooltipPanel, thumbnailTooltipCanvas.ActualHeight - timelineClipLocation.Y + thumbnailTooltipArrow.ActualHeight + CLIP_BORDER_HEIGHT);

            var tooltipPanelWidth = thumbnailTooltipPanel.ActualWidth == THUMBNAIL_TOOLTIP_PANEL_MIN_WIDTH ? THUMBNAIL_MIN_WIDTH : thumbnailTooltipPanel.ActualWidth;
            var arrowCanvasWidth = thumbnailTooltipArrowCanvas.ActualWidth == THUMBNAIL_TOOLTIP_PANEL_MIN_WIDTH ? THUMBNAIL_MIN_WIDTH : thumbnailTooltipArrowCanvas.ActualWidth;

            // Example: canvas width 800, panel width 200 and pointer X 750 give 750 + 100 > 800,
            // so the panel's left edge is set to 600 and the arrow is moved toward the pointer.
            if (e.GetPosition(thumbnailTooltipCanvas).X + tooltipPanelWidth / 2 > thumbnailTooltipCanvas.ActualWidth)
            {
                Canvas.SetLeft(thumbnailTooltipPanel, thumbnailTooltipCanvas.ActualWidth - tooltipPanelWidth);
                Canvas.SetLeft(thumbnailTooltipArrow, arrowCanvasWidth - thumbnailTooltipArrow.ActualWidth);


                // When the pointer is too near an edge of the arrow canvas to centre the arrow on
                // it, the arrow stays pinned where it was set above.
                if (e.GetPosition(thumbnailTooltipArrowCanvas).X + thumbnailTooltipArrow.ActualWidth / 2 > arrowCanvasWidth ||
                    e.GetPosition(thumbnailTooltipArrowCanvas).X - thumbnailTooltipArrow.ActualWidth / 2 < 0)
                {
                    return;
                }

                var left = e.GetPosition(thumbnailTooltipArrowCanvas).X - thumbnailTooltipArrow.ActualWidth / 2;
                Canvas.SetLeft(thumbnailTooltipArrow, left > (arrowCanvasWidth) ? (arrowCanvasWidth - thumbnailTooltipArrow.ActualWidth) : left);
            }
            else if (e.GetPosition(thumbnailTooltipCanvas).X - tooltipPanelWidth / 2 < 0)
            {
                Canvas.SetLeft(thumbnailTooltipPanel, 0);
                Canvas.SetLeft(thumbnailTooltipArrow, 0);

                if (e.GetPosition(thumbnailTooltipArrowCanvas).X + thumbnailTooltipArrow.ActualWidth / 2 > arrowCanvasWidth ||
                    e.GetPosition(thumbnailTooltipArrowCanvas).X - thumbnailTooltipArrow.ActualWidth / 2 < 0)
                {
                    return;
                }

                var left = e.GetPosition(thumbnailTooltipArrowCanvas).X - thumbnailTooltipArrow.ActualWidth / 2;
                Canvas.SetLeft(thumbnailTooltipArrow, left > (arrowCanvasWidth) ? (arrowCanvasWidth - thumbnailTooltipArrow.ActualWidth) : left);
            }
            else
            {
                // Example: pointer X 400 with panel width 200 puts the panel's left edge at 300.
                var left = e.GetPosition(thumbnailTooltipCanvas).X - tooltipPanelWidth / 2;

                Canvas.SetLeft(thumbnailTooltipArrow, arrowCanvasWidth / 2 - thumbnailTooltipArrow.ActualWidth / 2);
                Canvas.SetLeft(thumbnailTooltipPanel, left);
            }
        }

        public void DisplayThumbnailTooltip(Image thumbnail)
        {
            if (Thumbnail != thumbnail) 
            {
                Thumbnail = thumbnail;
            }

            IsThumbnailTooltipVisible = true;
            _thumbnailTooltipAutoCloseTimer.Start();
        }

        /// <summary>
        /// This is also the timer's tick handler, so the auto-close stops the timer and it does not
        /// keep firing.
        /// </summary>
        public void HideThumbnailTooltip()
        {
            _thumbnailTooltipAutoCloseTimer.Stop();
            IsThumbnailTooltipVisible = false;
        }
    }   

}
