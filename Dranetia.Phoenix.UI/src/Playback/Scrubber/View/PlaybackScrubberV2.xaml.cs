/*
 * A WPF scrubber control built on PlaybackScrubberBase that draws clips and bookmarks, supports
 * zoom and ruler dragging, and converts between pixel positions on the scroll surface and times in
 * the view model's range. Initialize creates the helpers and installs the ruler drag helper as the
 * base drag helper, so knob moves from clicks and the context menu go through it. Values set on
 * the dependency properties are passed to the view model when one is attached, and view model
 * property changes trigger redraws of bookmarks or clips. Pixel and time conversions use
 * TicksPerPixel, with the start cap width and knob radius offsetting the knob's canvas position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback.Scrubber.View;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.View
{
    public class PlaybackScrubberV2 : PlaybackScrubberBase
    {
        protected ClipDrawHelper _clipDrawHelper;
        protected BookmarkDrawHelper _bookmarkDrawHelper;
        /// <summary>
        /// Kept as its concrete type. Initialize also assigns the same instance to the base
        /// _dragHelper field.
        /// </summary>
        protected RulerDragHelper _rulerDragHelper;

        static PlaybackScrubberV2()
        {
            // Makes the default style lookup use this type, so a theme style keyed to
            // PlaybackScrubberV2 applies instead of the base class style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackScrubberV2), new FrameworkPropertyMetadata(typeof(PlaybackScrubberV2)));
        }

        public PlaybackScrubberV2()
        {
        }

        /// <summary>
        /// The helpers are created here rather than in the constructor. Any handler that uses
        /// _clipDrawHelper, _bookmarkDrawHelper or _dragHelper before Initialize runs finds them
        /// null.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _clipDrawHelper = new ClipDrawHelper(this);
            _bookmarkDrawHelper = new BookmarkDrawHelper(this, CommonViewModelLocator.Resolve<IBookmarkManager>());
            _zoomHelper = new ZoomHelper(this, this.scrubWrapper);
            _rulerDragHelper = new RulerDragHelper(this, this.scrubWrapper);
            // _dragHelper belongs to the base class. Pointing it at the ruler helper makes the
            // click, context-menu and scroll code below move the knob through ruler dragging.
            _dragHelper = _rulerDragHelper;
            // Clicks are taken on scrubWrapper, which is also the element that mouse positions are
            // measured against.
            _clickableElement = scrubWrapper;
        }

        protected override void scroller_MouseLeave(object sender, MouseEventArgs e)
        {
            // Don't hide the tooltip tail - we recycle it for clip tooltips
            ViewModel?.HideThumbnailToolTip();
        }

        #region SetValueProperties

        /// <summary>
        /// Typed view over the base property. The getter returns null when the base view model is
        /// not a PlaybackScrubberV2ViewModel, which is why callers below check for null.
        /// </summary>
        public PlaybackScrubberV2ViewModel ViewModel
        {
            get => base.ViewModel as PlaybackScrubberV2ViewModel;
            set => base.ViewModel = value;
        }
        #endregion SetValueProperties

        #region DependencyProperties

        public static readonly DependencyProperty DataSourceViewModelProperty =
            DependencyProperty.Register("DataSourceViewModel", typeof(DataSourceViewModelBase), typeof(PlaybackScrubberV2), new FrameworkPropertyMetadata(null, DataSourceViewModelChanged));

        /// <summary>
        /// Forwards the new value only when a view model is attached. If none is attached,
        /// ViewModelChanged copies the current DataSourceViewModel once a view model arrives.
        /// </summary>
        private static void DataSourceViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PlaybackScrubberV2 thisPSIM
                && thisPSIM.ViewModel != null)
            {
                thisPSIM.ViewModel.DataSourceViewModel = e.NewValue as DataSourceViewModelBase;
            }
        }

        public DataSourceViewModelBase DataSourceViewModel
        {
            get { return (DataSourceViewModelBase)GetValue(DataSourceViewModelProperty); }
            set { SetValue(DataSourceViewModelProperty, value); }
        }

        public static DependencyProperty AddBookmarkCommandProperty =
            DependencyProperty.Register("AddBookmarkCommand", typeof(ICommand), typeof(PlaybackScrubberV2));

        public ICommand AddBookmarkCommand
        {
            get { return (ICommand)GetValue(AddBookmarkCommandProperty); }
            set { SetValue(AddBookmarkCommandProperty, value); }
        }

        public static DependencyProperty HasAddBookmarkPermissionProperty =
            DependencyProperty.Register("HasAddBookmarkPermission", typeof(bool), typeof(PlaybackScrubberV2), new PropertyMetadata(false));

        public bool HasAddBookmarkPermission
        {
            get { return (bool)GetValue(HasAddBookmarkPermissionProperty); }
            set { SetValue(HasAddBookmarkPermissionProperty, value); }
        }

        /// <summary>
        /// Moves the knob under the mouse when the menu opens. Positions above scrubWrapper, where
        /// Y is negative, leave the knob where it is.
        /// </summary>
        protected override void BookmarkContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Only menus placed on a Grid move the knob. Any other placement target is logged and
            // ignored.
            if (!((sender as ContextMenu).PlacementTarget is Grid))
            {
                Log.Debug("Null parent grid");
                return;
            }

            var position = Mouse.GetPosition(scrubWrapper);

            if (position.Y >= 0)
            {
                // Subtracting the knob radius turns the mouse x, where the knob centre should go,
                // into the knob's left edge. For example, a mouse at x 150 with radius 8 sets left
                // to 142.
                _dragHelper.UpdateKnobLeft(position.X - GetKnobRadius(), 0);
            }
        }

        #region Quick Export
        public static DependencyProperty QuickExportCommandProperty =
DependencyProperty.Register("QuickExportCommand", typeof(ICommand), typeof(PlaybackScrubberV2));

        public ICommand QuickExportCommand
        {
            get { return (ICommand)GetValue(QuickExportCommandProperty); }
            set { SetValue(QuickExportCommandProperty, value); }
        }
        public static DependencyProperty HasQuickExportPermissionProperty =
DependencyProperty.Register("HasQuickExportPermission", typeof(bool), typeof(PlaybackScrubberV2), new PropertyMetadata(false));

        public bool HasQuickExportPermission
        {
            get { return (bool)GetValue(HasQuickExportPermissionProperty); }
            set { SetValue(HasQuickExportPermissionProperty, value); }
        }
        #endregion

        /// <summary>
        /// A list of clip data from the current pixel search. The playback scrubber will
        /// display the data as clips and allow the user to play them.
        /// </summary>
        public static readonly DependencyProperty PixelSearchClipsProperty =
            DependencyProperty.Register(
                nameof(PixelSearchClips),
                typeof(IReadOnlyCollection<PixelSearchClipModel>),
                typeof(PlaybackScrubberV2), new FrameworkPropertyMetadata(OnPixelSearchClipsChanged));


        public IReadOnlyCollection<PixelSearchClipModel> PixelSearchClips
        {
            get => (IReadOnlyCollection<PixelSearchClipModel>)GetValue(PixelSearchClipsProperty);
            set => SetValue(PixelSearchClipsProperty, value);
        }
        #endregion DependencyProperties


        /// <summary>
        /// Rebuilds the clip drawing from scratch. Existing pixel-search clips are removed before
        /// DrawClips so old ones are not left behind, then the new collection is passed to the view
        /// model if one is attached.
        /// </summary>
        private static void OnPixelSearchClipsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A direct cast is used because the property is registered only on this type.
            var hybridScrubber = (PlaybackScrubberV2)d;

            // Relies on Initialize having already created _clipDrawHelper.
            ClipDrawHelper clipHelper = hybridScrubber._clipDrawHelper;

            clipHelper.RemovePixelSearchClips();
            clipHelper.DrawClips();

            if (hybridScrubber.ViewModel != null)
            {
                hybridScrubber.ViewModel.PixelSearchClips = hybridScrubber.PixelSearchClips;
            }
        }

        /// <summary>
        /// Pushes the current dependency-property data source into a newly attached view model.
        /// This covers values that DataSourceViewModelChanged skipped because no view model was
        /// attached yet.
        /// </summary>
        protected override void ViewModelChanged()
        {
            ViewModel.DataSourceViewModel = DataSourceViewModel;
        }

        protected override void DrawAdditionalObjects()
        {
            _clipDrawHelper.DrawClips();

            _bookmarkDrawHelper.DrawBookmarks();
        }

        /// <summary>
        /// Only Bookmarks and Clips are handled here. Other property names are ignored.
        /// </summary>
        protected override void ViewModelPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ViewModel.Bookmarks))
            {
                _bookmarkDrawHelper.DrawBookmarks(false);
            }
            else if (propertyName == nameof(ViewModel.Clips))
            {
                // Both canvases are cleared before redrawing so removed clips disappear.
                // audioClipsCanvas may be null, so it is accessed conditionally.
                clipsCanvas.Children.Clear();
                audioClipsCanvas?.Children.Clear();
                _clipDrawHelper.DrawClips();
            }
        }

        protected override void IsExpandedPropertyChanged()
        {
            if (ViewModel != null)
            {
                // Clip heights are adjusted for the new expanded state before the base class
                // handles the change.
                _clipDrawHelper.AdjustClipHeightsForExpandedState(ViewModel.IsExpanded);
            }

            base.IsExpandedPropertyChanged();
        }

        /// <summary>
        /// Click to seek: converts the click x to a time, snaps it to live if it lies past live,
        /// scrolls so that point sits under the knob, then places the knob. Clicks above
        /// scrubWrapper or made during a drag only make the scrubber visible.
        /// </summary>
        protected override void PlaybackScrubberV2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // This is set before the checks, so every click, including one ignored below, marks
            // the scrubber visible.
            ViewModel.IsVisible = true;

            var position = e.GetPosition(scrubWrapper);

            if (position.Y >= 0 && !ViewModel.IsDragging)
            {
                double newOffset = position.X;
                // The time is taken from the raw click x, before the knob offset is subtracted.
                var time        = PixelToDateTime(newOffset);
                var knobCenter  = KnobPlaybackOffset;
                // subtract the knob offset
                newOffset -= knobCenter;

                // Clicks past live snap to the live time and use the live knob offset instead of
                // the playback offset. For example, with live at pixel 900 and KnobLiveOffset 300,
                // newOffset becomes 600 wherever the click landed.
                if (time > ViewModel.LiveTime)
                {
                    var liveTime = ViewModel.LiveTime;
                    knobCenter  = KnobLiveOffset;
                    newOffset   = DateTimeToPixel(liveTime) - knobCenter;
                }

                // clamp to scroller bounds
                newOffset = Math.Max(newOffset, 0);
                // For example, a click at x 50 with a knob offset of 200 gives -150, which is
                // clamped to 0.
                newOffset = Math.Min(newOffset, scroller.ScrollableWidth);

                // Add yellow end cap width to center.
                newOffset += startCap.Width;
                // The cap width is added after clamping, so the offset passed here can exceed
                // ScrollableWidth by up to startCap.Width.
                _dragHelper.Scroll(newOffset);

                // Update later so knob is next to mouse - not entirely dependent on calculations for scrolling
                Dispatcher.InvokeAsync(() =>
                {
                    // The lambda captures newOffset and knobCenter after the live adjustment.
                    // Adding knobCenter brings the knob centre back to the clicked point, and
                    // subtracting the radius converts that to a left edge.
                    _dragHelper.UpdateKnobLeft(newOffset + knobCenter - GetKnobRadius());
                }, DispatcherPriority.Input);
            }
        }

        /// <summary>
        /// Width is the visible span in ticks divided by TicksPerPixel, plus liveArea.MinWidth when
        /// the range extends past live. Caps are not included.
        /// </summary>
        protected override double CalculateKnobCanvasWidth()
        {
            double extraWidthForLiveArea = 0;

            if (ViewModel.EndRange > ViewModel.LiveTime)
            {
                extraWidthForLiveArea = liveArea.MinWidth;
            }

            // For example, a 10-minute range is 6,000,000,000 ticks, which gives 600 pixels at
            // 10,000,000 ticks per pixel and a RangeEdgeBuffer of 200 seconds.
            TimeSpan visibleTimeSpan = ViewModel.EndRange - ViewModel.StartRange;
            double canvasWidthWithoutCaps = 
                (visibleTimeSpan.Ticks / TicksPerPixel) + extraWidthForLiveArea;

            // Make sure any added buffer time is proportional to the range
            // Fix for Jira DE5220, on first playback, knob moved to live immediately
            // Was caused by RangeEdgeBuffer being bigger than the 20 ms minimum but smaller
            // than currentTime - rangeEdgeBuffer after setting the range edges.
            // This caused it to set to LIVE because it was out of the current "bounds".
            ViewModel.RangeEdgeBuffer = TimeSpan.FromTicks(visibleTimeSpan.Ticks / 3);

            return canvasWidthWithoutCaps;
        }

        /// <summary>
        /// Inverse of the click path. Knob left plus radius gives the knob centre, adding the
        /// scroll offset gives the content position, and subtracting the start cap gives pixels
        /// from StartRange. For example, left 92, radius 8, scroll 500 and cap 10 give 590 pixels,
        /// which is 59 seconds after StartRange at 10,000,000 ticks per pixel.
        /// </summary>
        public override void PushSeekPosition()
        {
            if (ViewModel == null)
            {
                return;
            }

            var knobPositionInPixels = (Canvas.GetLeft(knob) + GetKnobRadius() + scroller.HorizontalOffset - startCap.Width);
            var knobPositionInTicks = knobPositionInPixels * TicksPerPixel;
            // Convert.ToInt64 rounds the fractional tick count to the nearest whole tick. The
            // result is marked as UTC.
            var finalTime = new DateTime(ViewModel.StartRange.Ticks + Convert.ToInt64(knobPositionInTicks), DateTimeKind.Utc);

            ViewModel.SetPosition(finalTime);
            ViewModel.SeekToPosition = finalTime;
        }

        protected override void scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // If the horizontal offset changed, make sure the knob didn't go past the inverted caps.
            if (e.HorizontalChange != 0)
            {
                // When live is off-screen, the canvas grows once live time passes the range end
                // recorded at the last width update. VisibleEndRange is then set to the time at
                // the viewport's right edge.
                if (!ViewModel.IsLiveAreaWithinViewPort)
                {
                    ////if we're closer to the right end of the scrub than the last time we updated the/scrub
                    ////width increase it so we don't run out of space and have to update the
                    ////end/cap
                    if (ViewModel.LiveTime > _lastUpdateCanvasWidthEndRange)
                    {
                        UpdateCanvasWidth();
                    }

                    if (ViewModel != null)
                    {
                        ViewModel.VisibleEndRange = PixelToDateTime(scroller.HorizontalOffset + ViewPortWidth);
                    }
                }

                // Sometimes it gets test - make sure it's not "obscured"
                if (scroller.HorizontalOffset == scroller.ScrollableWidth)
                {
                    // Keeps the offset one pixel below the maximum. The scroll this causes raises
                    // ScrollChanged again, but the offset is then below the maximum, so it does
                    // not repeat.
                    scroller.ScrollToHorizontalOffset(scroller.ScrollableWidth - 1);
                }
            }
        }
    }
}
