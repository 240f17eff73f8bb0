using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
// ReSharper restore RedundantUsingDirective

namespace Dranetia.Phoenix.UI.Cell
{

    /// <summary>
    /// Interaction logic for zoomslider.xaml
    /// </summary>
    public partial class ZoomSlider : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ZoomSlider()
        {
            InitializeComponent();
        }
        void Zoomer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The bound Value is set only when the mouse is released, so dragging the thumb does
            // not push every intermediate position to the camera. The cast truncates the slider's
            // double, so 42.9 becomes 42.
            Value = (int)Zoomer.Value;
        }

        /// <summary>
        /// Releasing either button stops the zoom. Pressing starts a continuous zoom, so a missing
        /// stop would leave the lens moving.
        /// </summary>
        void PART_DecreaseRepeatButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each command is run without a null check, so these command properties must be bound
            // before the buttons are used.
            ZoomStopCommand.Execute(null);
        }

        void PART_DecreaseRepeatButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The zoom-out start and zoom-in start handlers come in pairs, so each start command
            // has a matching stop.
            ZoomOutStartCommand.Execute(null);
        }

        void PART_IncreaseRepeatButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZoomStopCommand.Execute(null);
        }

        void PART_IncreaseRepeatButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZoomInStartCommand.Execute(null);
        }

        #endregion

        #region Properties
        /// <summary>
        /// ShowTrack Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowTrackProperty =
            DependencyProperty.Register("ShowTrack", typeof(bool), typeof(ZoomSlider),
                new FrameworkPropertyMetadata(true, OnShowTrackChanged));

        /// <summary>
        /// Gets or sets the ShowTrack property.
        /// Defines whether the track should be visible.
        /// </summary>
        public bool ShowTrack
        {
            get { return (bool)GetValue(ShowTrackProperty); }
            set { SetValue(ShowTrackProperty, value); }
        }
        /// <summary>
        /// Hiding the track also shrinks its column to Auto, so the two buttons sit side by side
        /// instead of keeping an empty star-sized gap between them.
        /// </summary>
        private static void OnShowTrackChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var zoomSlider = (ZoomSlider)obj;
            if ((bool)args.NewValue)
            {
                zoomSlider.Zoomer.Visibility = Visibility.Visible;
                zoomSlider.ZoomerColumn.Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                zoomSlider.Zoomer.Visibility = Visibility.Collapsed;
                zoomSlider.ZoomerColumn.Width = GridLength.Auto;
            }
        }

        /// <summary>
        /// ZoomInStartCommand dependency property
        /// </summary>
        public static DependencyProperty ZoomInStartCommandProperty =
            DependencyProperty.Register("ZoomInStartCommand", typeof(ICommand), typeof(ZoomSlider));

        /// <summary>
        /// Gets or sets the ZoomInCommand property.
        /// This routed command is used to bind to the commands that should execute when the
        /// zoom slider indicates that zoom (i.e. lens) should move in a positive direction.
        /// </summary>
        public ICommand ZoomInStartCommand
        {
            get { return (ICommand)GetValue(ZoomInStartCommandProperty); }
            set { SetValue(ZoomInStartCommandProperty, value); }
        }

        /// <summary>
        /// ZoomOutStartCommand dependency property
        /// </summary>
        public static DependencyProperty ZoomOutStartCommandProperty =
            DependencyProperty.Register("ZoomOutStartCommand", typeof(ICommand), typeof(ZoomSlider));

        /// <summary>
        /// Gets or sets the ZoomOutCommand property.
        /// This routed command is used to bind to the commands that should execute when the
        /// zoom slider indicates that zoom (i.e. lens) should move in a negative direction.
        /// </summary>
        public ICommand ZoomOutStartCommand
        {
            get { return (ICommand)GetValue(ZoomOutStartCommandProperty); }
            set { SetValue(ZoomOutStartCommandProperty, value); }
        }

        /// <summary>
        /// ZoomStopCommand dependency property
        /// </summary>
        public static DependencyProperty ZoomStopCommandProperty =
            DependencyProperty.Register("ZoomStopCommand", typeof(ICommand), typeof(ZoomSlider));

        /// <summary>
        /// Gets or sets the ZoomStopCommand property.
        /// This routed command is used to bind to the commands that should execute when the
        /// zoom slider indicates that zoom (i.e. lens) should stop.
        /// </summary>
        public ICommand ZoomStopCommand
        {
            get { return (ICommand)GetValue(ZoomStopCommandProperty); }
            set { SetValue(ZoomStopCommandProperty, value); }
        }

        /// <summary>
        /// Dependency property for Value.
        /// The value should lie between 0 and 100.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(ZoomSlider),
                new FrameworkPropertyMetadata(0, OnValueChanged, CoerceValue));

        /// <summary>
        /// Zoom level of active Camera. This is a value between 0 and 100.
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Clamps every assigned value into the 0 to 100 range, e.g. 150 is stored as 100 and -5 is
        /// stored as 0.
        /// </summary>
        private static object CoerceValue(DependencyObject element, object value)
        {
            var intValue = (int)value;
            intValue = Math.Max(0, Math.Min(100, intValue));
            return intValue;
        }

        /// <summary>
        /// Only moves the visual slider. Because Value itself is set only on mouse-up, this does
        /// not feed back into Value.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var zoomSlider = (ZoomSlider)obj;

            // Moves the slider to correspond to Zoom level
            // Gets triggered ONLY when the zoom level changes
            zoomSlider.Zoomer.Value = (int)args.NewValue;
        }
        #endregion
    }
}
