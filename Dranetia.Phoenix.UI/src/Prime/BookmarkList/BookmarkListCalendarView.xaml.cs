/*
 * A date-and-time picker for the bookmark list, made of a calendar plus date and time selectors.
 * It reports the chosen moment in UTC through SelectDateTime and asks its host to close it through
 * CloseCalendarPopup. Its data context is a BookmarkListCalendarViewModel that holds the chosen
 * day and the time of day separately, and the Go button or Enter in either selector merges them.
 * The allowed range runs from a fixed lower bound up to the current time; it is refreshed on load,
 * whenever the view becomes visible, and every two seconds while it stays visible. Load attaches
 * the key and visibility handlers, unload detaches them, and focus moves to whichever selector is
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    /// <summary>
    /// Interaction logic for BookmarkListCalendarView.xaml
    /// </summary>
    public partial class BookmarkListCalendarView:UserControl
    {
        /// <summary>Sets the initial date and time which the collection of bookmarks will seek to be centered on.</summary>
        public DateTime? DefaultTimestamp
        {
            get { return (DateTime?) GetValue(DefaultTimestampProperty); }
            set { SetValue(DefaultTimestampProperty, value); }
        }
        /// <summary>
        /// The default value is evaluated once, when the type is first used. Views loaded later
        /// therefore start from that moment, not from their own load time.
        /// </summary>
        public static readonly DependencyProperty DefaultTimestampProperty = DependencyProperty.Register("DefaultTimestamp", typeof(DateTime?), typeof(BookmarkListCalendarView), new PropertyMetadata(DateTime.UtcNow));
        public string TitleLabel
        {
            get { return (string) GetValue(TitleLabelProperty); }
            set { SetValue(TitleLabelProperty, value); }
        }
        public static readonly DependencyProperty TitleLabelProperty = DependencyProperty.Register("TitleLabel", typeof(string), typeof(BookmarkListCalendarView), new PropertyMetadata("Calendar"));
        public string GoButtonLabel
        {
            get { return (string) GetValue(GoButtonLabelProperty); }
            set { SetValue(GoButtonLabelProperty, value); }
        }
        public static readonly DependencyProperty GoButtonLabelProperty = DependencyProperty.Register("GoButtonLabel", typeof(string), typeof(BookmarkListCalendarView), new PropertyMetadata("Go"));
        public Visibility DateVisibility
        {
            get { return (Visibility) GetValue(DateVisibilityProperty); }
            set { SetValue(DateVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DateVisibilityProperty = DependencyProperty.Register("DateVisibility", typeof(Visibility), typeof(BookmarkListCalendarView), new PropertyMetadata(Visibility.Visible));
        public Visibility TimeVisibility
        {
            get { return (Visibility) GetValue(TimeVisibilityProperty); }
            set { SetValue(TimeVisibilityProperty, value); }
        }
        public static readonly DependencyProperty TimeVisibilityProperty = DependencyProperty.Register("TimeVisibility", typeof(Visibility), typeof(BookmarkListCalendarView), new PropertyMetadata(Visibility.Visible));


        public event EventHandler<DateTimeEventArgs> SelectDateTime;
        public event EventHandler CloseCalendarPopup;

        /// <summary>
        /// Refreshes the allowed ranges so their upper bound follows the clock. It runs only while
        /// the view is visible.
        /// </summary>
        private readonly DispatcherTimer _dateRangeUpdateTimer;
        private readonly ViewOverCellHelper _viewOverCellHelper;

        public BookmarkListCalendarView()
        {
            InitializeComponent();
            Loaded += BookmarkListCalendarView_Loaded;
            Unloaded += BookmarkListCalendarView_Unloaded;

            _dateRangeUpdateTimer = new DispatcherTimer();
            _dateRangeUpdateTimer.Interval = TimeSpan.FromSeconds(2);
            _dateRangeUpdateTimer.Tick += (sender, e) => { UpdateDateRanges(); };

            // The initial Timestamp and TimeOnly both come from the current local time.
            DisplayCurrentDateTime();
            _viewOverCellHelper = new ViewOverCellHelper(this);
        }

        public BookmarkListCalendarViewModel ViewModel
        {
            get { return DataContext as BookmarkListCalendarViewModel; }
        }

        private void BookmarkListCalendarView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDateRanges();

            // With no view model, the default timestamp is not applied, but focus and key handling
            // are still set up.
            if (ViewModel != null)
            {
                if (DefaultTimestamp.HasValue)
                {
                    // If the current timestamp lies more than 5 seconds in the future, use the default instead.
                    if (ViewModel.Timestamp > DateTime.Now.AddSeconds(5))
                    {
                        ViewModel.Timestamp = DefaultTimestamp.Value;
                    }
                }
            }

            // Subscribed here rather than in the constructor, so Unloaded can remove it and each
            // reload adds it back exactly once.
            IsVisibleChanged += BookmarkListCalendarView_IsVisibleChanged;
            // Want to put the focus on the appropriate data entry widget
            if (DateVisibility != Visibility.Visible)
            {
                FocusOnTimeSelector();
            }
            else
            {
                FocusOnDateSelector();
            }

            dateSelector.KeyUp += CheckForEnterOrEsc;
            timeSelector.KeyUp += CheckForEnterOrEsc;

            _viewOverCellHelper.Setup();
        }

        private void BookmarkListCalendarView_Unloaded(object sender, RoutedEventArgs e)
        {
            IsVisibleChanged -= BookmarkListCalendarView_IsVisibleChanged;
            dateSelector.KeyUp -= CheckForEnterOrEsc;
            timeSelector.KeyUp -= CheckForEnterOrEsc;
            _dateRangeUpdateTimer.Stop(); // just in case

            _viewOverCellHelper.Cleanup();
        }

        private void BookmarkListCalendarView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                UpdateDateRanges();
                if (DateVisibility != Visibility.Visible)
                {
                    FocusOnTimeSelector();
                }
                else
                {
                    FocusOnDateSelector();
                }
                // The timer starts after the immediate refresh above, so the first timed refresh
                // comes two seconds later.
                _dateRangeUpdateTimer.Start();
            }
            else
            {
                _dateRangeUpdateTimer.Stop();
            }
        }

        private void CheckForEnterOrEsc(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Return)
            {
                // Marking the key as handled keeps Enter and Escape from being processed again
                // further up the element tree.
                keyEventArgs.Handled = true;
                GoButton_Click(this, keyEventArgs);
            }
            else if (keyEventArgs.Key == Key.Escape)
            {
                keyEventArgs.Handled = true;
                CloseParentPopup();
            }
        }

        private void CurrentTimeButton_Click(object sender, RoutedEventArgs e)
        {
            DisplayCurrentDateTime();
        }

        private void GoButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup is asked to close before the selection is reported. Closing still happens
            // when nothing listens to SelectDateTime.
            CloseParentPopup();
            if (SelectDateTime != null)
            {
                // Takes the day from Timestamp and the time of day from TimeOnly as local time,
                // then converts to UTC. For example, a day at 08:00 combined with a TimeOnly of
                // 14:30 gives that day at 14:30 local time, shifted by the local UTC offset.
                var timestamp = ViewModel.Timestamp.Date.Add(ViewModel.TimeOnly.TimeOfDay).ToUniversalTime();
                SelectDateTime(this, new DateTimeEventArgs(timestamp));
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseParentPopup();
        }

        private void CloseParentPopup()
        {
            if (CloseCalendarPopup != null)
            {
                CloseCalendarPopup(this, new EventArgs());
            }
        }

        private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            // When the control is being used on top of the PPV clicking on a day might cause the capture which will cause
            // the next control clicked to get the event... MOOSE-6269
            if (Mouse.Captured is CalendarItem)
                Mouse.Capture(null);
        }

        private void UpdateDateRanges()
        {
            // The calendar's last day is today at midnight, while the selectors can go up to the
            // present moment, so nothing later than now can be picked.
            var dateMinimum = new DateTime(2000, 1, 1);
            var dateMaximum = DateTime.Now;
            var calendarMaximum = DateTime.Today;

            calendar.DisplayDateStart = dateMinimum;
            calendar.DisplayDateEnd = calendarMaximum;

            dateSelector.Minimum = dateMinimum;
            dateSelector.Maximum = dateMaximum;

            timeSelector.Minimum = dateMinimum;
            timeSelector.Maximum = dateMaximum;
        }

        private void DisplayCurrentDateTime()
        {
            // Timestamp is set before TimeOnly because the TimeOnly setter takes its date from
            // Timestamp.
            var now = DateTime.Now;

            UpdateDateRanges();
            ViewModel.Timestamp = now;
            ViewModel.TimeOnly = now;
        }

        private void FocusOnDateSelector()
        {
            dateSelector.DispatcherFocus(Dispatcher);
            // Keyboard focus is also set directly, but only when the selector can actually take
            // it.
            if (dateSelector.IsVisible && dateSelector.Focusable)
                Keyboard.Focus(dateSelector);
        }

        private void FocusOnTimeSelector()
        {
            timeSelector.DispatcherFocus(Dispatcher);
            if (timeSelector.IsVisible && timeSelector.Focusable)
                Keyboard.Focus(timeSelector);
        }


        private void CurrentTimeButton_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the button's keyboard focus into the view model so bindings on the view
            // model can react to it. The cast holds because IsKeyboardFocused is a bool property.
            ViewModel.IsCurrentTimeButtonKeyboardFocused = (bool) e.NewValue;
        }

        private void GoButton_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModel.IsGoButtonKeyboardFocused = (bool) e.NewValue;
        }
    }
}
