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

        private readonly Canvas _rulerCanvas = new Canvas { Height = 16 };
        private RulerHelper _rulerHelper;
        private PlaybackScrubberBaseViewModel _viewModel;

        public PlaybackScrubberBase()
        {
            ClipCanvas = new Canvas { Height = 6 };
            KnobCanvas = new Canvas { Height = 16, Background = Brushes.Transparent };
            knob = new Rectangle { Width = 4, Height = 16, Fill = Brushes.White };
            knobAndTooltipWrapper = KnobCanvas;
            KnobCanvas.Children.Add(knob);
            var panel = new StackPanel();
            panel.Children.Add(_rulerCanvas);
            panel.Children.Add(ClipCanvas);
            panel.Children.Add(KnobCanvas);
            scroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled, Content = panel };
            Content = scroller;

            Loaded += (s, e) =>
            {
                if (_rulerHelper == null)
                {
                    Initialize();
                }
                Redraw();
            };
            SizeChanged += (s, e) => Redraw();
            DataContextChanged += (s, e) => SetViewModel(DataContext as PlaybackScrubberBaseViewModel);
        }

        public bool IsScopeSelectorVisible { get; set; } = true;

        public double LiveAreaWidth { get; set; }

        public PlaybackScrubberBaseViewModel ViewModel => _viewModel;

        public Canvas ClipCanvas { get; }

        public Canvas KnobCanvas { get; }

        public virtual double ViewPortWidth => ActualWidth - LiveAreaWidth;

        protected virtual void Initialize()
        {
            _rulerHelper = CreateRulerHelper();
            if (_dragHelper == null)
            {
                _dragHelper = new KnobDragHelper(this, knob);
            }
            (_clickableElement ?? KnobCanvas).MouseLeftButtonUp += ClickableElement_MouseLeftButtonUp;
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
            if (_viewModel == null || ViewPortWidth <= 0)
            {
                return DateTime.MinValue;
            }
            double fraction = pixel / ViewPortWidth;
            return _viewModel.StartRange + TimeSpan.FromTicks((long)(_viewModel.Range.Ticks * fraction));
        }

        public double DateTimeToPixel(DateTime time)
        {
            if (_viewModel == null || _viewModel.Range.Ticks <= 0)
            {
                return 0;
            }
            return (time - _viewModel.StartRange).Ticks * ViewPortWidth / _viewModel.Range.Ticks;
        }

        private void SetViewModel(PlaybackScrubberBaseViewModel viewModel)
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            _viewModel = viewModel;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
            Redraw();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Redraw));
        }

        private void ClickableElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_dragHelper?.IsDragging != true)
            {
                _viewModel?.SetPosition(PixelToDateTime(e.GetPosition(KnobCanvas).X), true);
            }
        }

        private void Redraw()
        {
            if (_rulerHelper == null || _viewModel == null)
            {
                return;
            }
            KnobCanvas.Width = Math.Max(0, CalculateKnobCanvasWidth());
            Canvas.SetLeft(knob, DateTimeToPixel(_viewModel.Position) - knob.Width / 2);
            _rulerCanvas.Children.Clear();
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
