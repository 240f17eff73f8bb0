using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// A playback timeline: a ruler, the knob at the position of its view model, clicking to seek and dragging
    /// the knob. Drawn in code; the parts are the fields below.
    /// </summary>
    public class PlaybackScrubberBase : UserControl, IRulerView
    {
        protected ScrollViewer scroller;
        protected FrameworkElement knob;
        protected Canvas knobAndTooltipWrapper;
        protected KnobDragHelper _dragHelper;
        protected FrameworkElement _clickableElement;
        protected ZoomHelper _zoomHelper;
        protected DateTime _lastUpdateCanvasWidthEndRange;

        // The track: clips (video and audio), bookmarks, the cap before the range and the live area after it; the
        // helpers that draw on them reach them from outside.
        public Grid scrubWrapper;
        public Canvas clipsCanvas;
        public Canvas audioClipsCanvas;
        public Canvas bookmarksExpandedCanvas;
        public Canvas bookmarksCollapsedCanvas;
        public Rectangle startCap;
        public Border liveArea;

        private readonly Canvas _rulerCanvas = new Canvas { Height = 16 };

        public Canvas RulerCanvas => _rulerCanvas;
        private RulerHelper _rulerHelper;
        private PlaybackScrubberBaseViewModel _viewModel;

        public PlaybackScrubberBase()
        {
            // ClipCanvas is the row SimpleClipDrawHelper draws on, which is not the same canvas as
            // clipsCanvas on the track.
            ClipCanvas = new Canvas { Height = 6 };
            // A transparent background, unlike none, makes the empty parts of the canvas
            // hit-testable, so clicks there reach the seek handler.
            KnobCanvas = new Canvas { Height = 16, Background = Brushes.Transparent };
            knob = new Rectangle { Width = 4, Height = 16, Fill = Brushes.White };
            // Here the knob's wrapper is the knob canvas itself.
            knobAndTooltipWrapper = KnobCanvas;
            KnobCanvas.Children.Add(knob);
            clipsCanvas = new Canvas { Height = 6 };
            audioClipsCanvas = new Canvas { Height = 6 };
            bookmarksExpandedCanvas = new Canvas { Height = 12 };
            bookmarksCollapsedCanvas = new Canvas { Height = 6 };
            startCap = new Rectangle { Width = 0, Height = 6, HorizontalAlignment = HorizontalAlignment.Left };
            liveArea = new Border { MinWidth = 0, HorizontalAlignment = HorizontalAlignment.Right, Background = Brushes.Transparent };
            scrubWrapper = new Grid { Background = Brushes.Transparent };
            scrubWrapper.Children.Add(startCap);
            scrubWrapper.Children.Add(clipsCanvas);
            scrubWrapper.Children.Add(audioClipsCanvas);
            scrubWrapper.Children.Add(bookmarksCollapsedCanvas);
            scrubWrapper.Children.Add(bookmarksExpandedCanvas);
            scrubWrapper.Children.Add(liveArea);
            // Rows from top to bottom: the ruler, the clip row, the track, then the knob canvas.
            var panel = new StackPanel();
            panel.Children.Add(_rulerCanvas);
            panel.Children.Add(ClipCanvas);
            panel.Children.Add(scrubWrapper);
            panel.Children.Add(KnobCanvas);
            // The horizontal bar is hidden, but the drag helpers can still scroll the track
            // through ScrollToHorizontalOffset.
            scroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled, Content = panel };
            scroller.MouseLeave += (s, e) => scroller_MouseLeave(s, e);
            scroller.ScrollChanged += (s, e) => scroller_ScrollChanged(s, e);
            Content = scroller;

            // Loaded fires again each time the control re-enters the tree. Initialize runs only
            // the first time; Redraw runs every time.
            Loaded += (s, e) =>
            {
                if (_rulerHelper == null)
                {
                    Initialize();
                }
                Redraw();
            };
            SizeChanged += (s, e) => Redraw();
            // Only a scrubber view model is taken from DataContext. Any other DataContext leaves
            // the current view model in place.
            DataContextChanged += (s, e) =>
            {
                if (DataContext is PlaybackScrubberBaseViewModel viewModel)
                {
                    SetViewModel(viewModel);
                }
            };
        }

        public bool IsScopeSelectorVisible { get; set; } = true;

        public double LiveAreaWidth { get; set; }

        public PlaybackScrubberBaseViewModel ViewModel
        {
            get => _viewModel;
            set => SetViewModel(value);
        }

        public FrameworkElement Knob => knob;

        public ScrollViewer Scroller => scroller;

        /// <summary>
        /// The ticks of time one pixel stands for at the view model's scope.
        /// </summary>
        public double TicksPerPixel => _viewModel == null || ViewPortWidth <= 0
            ? 1
            : Math.Max(1, TimeSpan.FromMinutes(_viewModel.ScopeInMinutes).Ticks / ViewPortWidth);

        /// <summary>
        /// Where the knob stands in view while playing back: the middle.
        /// </summary>
        public double KnobPlaybackOffset => ViewPortWidth / 2;

        /// <summary>
        /// Where the knob stands in view at live time: the right end.
        /// </summary>
        public double KnobLiveOffset => ViewPortWidth;

        public Canvas ClipCanvas { get; }

        public Canvas KnobCanvas { get; }

        /// <summary>
        /// This is the width of the time-mapped area, since the live area on the right takes no
        /// part in the mapping. It can be zero or negative before layout, which the mappings check
        /// for.
        /// </summary>
        public virtual double ViewPortWidth => ActualWidth - LiveAreaWidth;

        protected virtual void Initialize()
        {
            _rulerHelper = CreateRulerHelper();
            // A subclass may have set its own drag helper before this runs. A second helper would
            // subscribe the knob's events twice.
            if (_dragHelper == null)
            {
                _dragHelper = new KnobDragHelper(this, knob);
            }
            (_clickableElement ?? KnobCanvas).MouseLeftButtonUp += (s, e) => PlaybackScrubberV2_MouseLeftButtonUp(s, e);
            // Only a context menu set before Initialize gets the Opened hook.
            if (scrubWrapper.ContextMenu != null)
            {
                scrubWrapper.ContextMenu.Opened += (s, e) => BookmarkContextMenu_Opened(s, e);
            }
        }

        public double GetKnobRadius()
        {
            // The knob is centred on its time: Redraw puts its left edge this far before the
            // position's pixel.
            return knob.Width / 2;
        }

        /// <summary>
        /// Sizes the knob canvas for the current range.
        /// </summary>
        protected void UpdateCanvasWidth()
        {
            // Clamped because the width can be negative before layout, and WPF rejects a negative
            // Width.
            KnobCanvas.Width = Math.Max(0, CalculateKnobCanvasWidth());
            if (_viewModel != null)
            {
                // Records the EndRange the canvas was last sized for.
                _lastUpdateCanvasWidthEndRange = _viewModel.EndRange;
            }
        }

        /// <summary>
        /// Asks playback to move to the time under the knob.
        /// </summary>
        public virtual void PushSeekPosition()
        {
            // Canvas.GetLeft gives the knob's left edge. Adding the radius seeks to its centre,
            // matching Redraw.
            _viewModel?.SetPosition(PixelToDateTime(Canvas.GetLeft(knob) + GetKnobRadius()), true);
        }

        protected virtual void ViewModelChanged()
        {
        }

        protected virtual void ViewModelPropertyChanged(string propertyName)
        {
        }

        protected virtual void IsExpandedPropertyChanged()
        {
        }

        protected virtual void BookmarkContextMenu_Opened(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void scroller_MouseLeave(object sender, MouseEventArgs e)
        {
            _viewModel?.HideThumbnailToolTip();
        }

        protected virtual void scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// A click on the track (not the end of a drag) seeks to the time clicked.
        /// </summary>
        protected virtual void PlaybackScrubberV2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // "!= true" also covers a null drag helper, so clicks still seek when there is none.
            if (_dragHelper?.IsDragging != true)
            {
                _viewModel?.SetPosition(PixelToDateTime(e.GetPosition(KnobCanvas).X), true);
            }
        }

        protected virtual RulerHelper CreateRulerHelper()
        {
            return new RulerHelper(this);
        }

        protected virtual void DrawAdditionalObjects()
        {
        }

        protected virtual double CalculateKnobCanvasWidth()
        {
            return ViewPortWidth;
        }

        protected virtual DateTime GetDrawRulerStart()
        {
            return _viewModel?.StartRange ?? DateTime.MinValue;
        }

        public DateTime PixelToDateTime(double pixel)
        {
            // There is no mapping before layout or without a view model. MinValue stands for "no
            // time".
            if (_viewModel == null || ViewPortWidth <= 0)
            {
                return DateTime.MinValue;
            }
            // For example, pixel 300 of a 600 px view over a 60 minute range gives 30 minutes
            // after StartRange. Pixels outside 0..ViewPortWidth map to times outside the range.
            double fraction = pixel / ViewPortWidth;
            return _viewModel.StartRange + TimeSpan.FromTicks((long)(_viewModel.Range.Ticks * fraction));
        }

        public double DateTimeToPixel(DateTime time)
        {
            // A zero or reversed range would divide by zero, so in that case every time maps to
            // pixel 0.
            if (_viewModel == null || _viewModel.Range.Ticks <= 0)
            {
                return 0;
            }
            // A long times a double is computed in double, so multiplying ticks by the width
            // cannot overflow.
            return (time - _viewModel.StartRange).Ticks * ViewPortWidth / _viewModel.Range.Ticks;
        }

        private void SetViewModel(PlaybackScrubberBaseViewModel viewModel)
        {
            // For the same instance there is nothing to do, and Setup is not run a second time.
            if (ReferenceEquals(viewModel, _viewModel))
            {
                return;
            }
            if (_viewModel != null)
            {
                // Unsubscribed so the old view model no longer redraws this view.
                _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            _viewModel = viewModel;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                // Setup runs before ViewModelChanged, so overrides see an active view model.
                _viewModel.Setup(this);
                ViewModelChanged();
            }
            Redraw();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised on any thread. The work is queued to this control's
            // dispatcher and runs after the setter has returned.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.PropertyName == nameof(PlaybackScrubberBaseViewModel.IsExpanded))
                {
                    IsExpandedPropertyChanged();
                }
                ViewModelPropertyChanged(e.PropertyName);
                Redraw();
            }));
        }

        private void Redraw()
        {
            if (_rulerHelper == null || _viewModel == null)
            {
                return;
            }
            KnobCanvas.Width = Math.Max(0, CalculateKnobCanvasWidth());
            // The left edge sits half a knob before the position, so the knob's centre marks it.
            Canvas.SetLeft(knob, DateTimeToPixel(_viewModel.Position) - knob.Width / 2);
            // Labels are rebuilt on every redraw, and clearing first keeps the old ones from
            // piling up.
            _rulerCanvas.Children.Clear();
            // Ticks are laid over the view width only, whatever the knob canvas width is.
            foreach (RulerTickModel tick in _rulerHelper.CreateTicks(GetDrawRulerStart(), ViewPortWidth))
            {
                var label = new TextBlock { Text = tick.Text, FontSize = 10, Foreground = Brushes.Gray };
                Canvas.SetLeft(label, tick.Pixel);
                _rulerCanvas.Children.Add(label);
            }
            DrawAdditionalObjects();
        }
    }
}
