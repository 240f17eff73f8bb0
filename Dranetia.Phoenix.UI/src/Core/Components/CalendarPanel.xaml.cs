/*
 * A WPF user control that edits one UTC DateTime through a CalendarPanelModel that holds separate
 * date and time parts. Value is clamped between MinValue and MaxValue in both its CLR setter and
 * its change callback, and each accepted value is split into the model. While the control is
 * loaded, a DatePart or TimePart notification from the model recombines the parts into Value. Two
 * flags break the loop: one mutes model notifications while Value is written into the model, and
 * the other keeps the display date still while a date picked in the model flows back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Core.Components
{
    /// <summary>
    /// Interaction logic for CalendarPanel.xaml
    /// </summary>
    public partial class CalendarPanel : UserControl
    {
        /// <summary>
        /// Built from an unspecified-kind date, which ToUniversalTime treats as local time, so the
        /// default bound has UTC kind at whatever offset the machine uses.
        /// </summary>
        private static readonly DateTime DEFAULT_MIN_VALUE = new DateTime(1900, 1, 1).ToUniversalTime();

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime), typeof(CalendarPanel), 
            new FrameworkPropertyMetadata(DateTime.UtcNow, ValuePropertyChanged, null));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(DateTime), typeof(CalendarPanel),
            new FrameworkPropertyMetadata(DateTime.MaxValue.ToUniversalTime(), MaxValuePropertyChanged, null));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(DateTime), typeof(CalendarPanel),
            new FrameworkPropertyMetadata(DEFAULT_MIN_VALUE, MinValuePropertyChanged, null));

        /// <summary>
        /// True only while UpdateModelUsingValue writes DatePart and TimePart, so the notifications
        /// those writes raise are not fed back into Value.
        /// </summary>
        private bool _ignoreModelPropertyChanges;
        private readonly CalendarPanelModel _model = new CalendarPanelModel();
        /// <summary>
        /// Cleared while a DatePart change from the model is applied, so the re-entrant Value
        /// update does not move the model's DisplayDate away from the month being shown.
        /// </summary>
        private bool _updateModelDisplayDate = true;

        public CalendarPanel()
        {
            InitializeComponent();

            Loaded += CalendarPanel_Loaded;
            Unloaded += CalendarPanel_Unloaded;
        }

        private void CalendarPanel_Loaded(object sender, RoutedEventArgs e)
        {
            _model.PropertyChanged += Model_PropertyChanged;
        }

        private void CalendarPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            _model.PropertyChanged -= Model_PropertyChanged;
        }

        /// <summary>
        /// Only DatePart and TimePart changes are applied; DisplayDate changes and any others fall
        /// through the switch.
        /// </summary>
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_ignoreModelPropertyChanges)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case "DatePart":
                    // Setting Value below re-enters UpdateModelUsingValue, which skips
                    // UpdateCalendarDisplayDate while this flag is off; the finally block restores
                    // the flag even if the setter throws.
                    _updateModelDisplayDate = false;
                    try
                    {
                        UpdateValueUsingModel();
                    }
                    finally
                    {
                        _updateModelDisplayDate = true;
                    }
                    break;
                case "TimePart":
                    UpdateValueUsingModel();
                    break;
            }
        }

        private void UpdateValueUsingModel()
        {
            Value = _model.Combined;
        }

        public CalendarPanelModel Model => _model;

        private void UpdateModelUsingValue()
        {
            DateTime value = Value;
            // DateTime.Equals compares ticks only, so an unchanged instant skips the writes and
            // raises no notifications; this also ends the round trip when Value was just set from
            // the model.
            if (!DateTime.Equals(value, Model.Combined))
            {
                _ignoreModelPropertyChanges = true;
                try
                {
                    // Both parts receive the full value; Combined later takes only the calendar
                    // date from DatePart and only the time of day from TimePart.
                    Model.DatePart = value;
                    Model.TimePart = value;
                    UpdateCalendarDisplayDate();
                }
                finally
                {
                    _ignoreModelPropertyChanges = false;
                }
            }
        }

        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clamping is repeated here because bindings and styles call SetValue directly and
            // bypass the CLR setter. Assigning a bound re-enters this callback with an in-range
            // value, which then reaches the else branch and updates the model once.
            if ((e.NewValue is DateTime) && ((d as CalendarPanel)  is { } this_))
            {
                // Clip value between max and min
                DateTime value = (DateTime)e.NewValue;
                if (value > this_.MaxValue)
                {
                    this_.Value = this_.MaxValue;
                }
                else if (value < this_.MinValue)
                {
                    this_.Value = this_.MinValue;
                }
                else
                {
                    this_.UpdateModelUsingValue();
                }
            }
        }

        public DateTime Value
        {
            get => (DateTime)GetValue(ValueProperty);
            set
            {
                DateTime constrainedValue = value;
                constrainedValue.ThrowIfNotUtc();
                if (constrainedValue > MaxValue)
                {
                    constrainedValue = MaxValue;
                }
                else if (constrainedValue < MinValue)
                {
                    constrainedValue = MinValue;
                }
                SetValue(ValueProperty, constrainedValue);
            }
        }

        private static void MaxValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTime)e.NewValue).ThrowIfNotUtc();
        }

        public DateTime MaxValue
        {
            get => (DateTime)GetValue(MaxValueProperty);
            set
            {
                value.ThrowIfNotUtc();
                SetValue(MaxValueProperty, value);
            }
        }

        private static void MinValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTime)e.NewValue).ThrowIfNotUtc();
        }

        public DateTime MinValue
        {
            get => (DateTime)GetValue(MinValueProperty);
            set
            {
                value.ThrowIfNotUtc();
                SetValue(MinValueProperty, value);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateCalendarDisplayDate();
        }

        /// <summary>
        /// Skipped while a model DatePart change is being applied, so the display date follows
        /// Value only when the change came from outside the model.
        /// </summary>
        private void UpdateCalendarDisplayDate()
        {
            if (_updateModelDisplayDate)
            {
                _model.DisplayDate = Value;
            }
        }
    }

    public class CalendarPanelModel : SeObservableObject
    {
        private DateTime _datePart;
        private DateTime _timePart;
        private DateTime _displayDate;

        public DateTime DatePart
        {
            get
            {
                return _datePart;
            }
            set
            {
                value.ThrowIfNotUtc();
                _datePart = value;
                NotifyPropertyChanged("DatePart");
            }
        }

        public DateTime TimePart
        {
            get
            {
                return _timePart;
            }
            set
            {
                value.ThrowIfNotUtc();
                _timePart = value;
                NotifyPropertyChanged("TimePart");
            }
        }

        public DateTime DisplayDate
        {
            get
            {
                return _displayDate;
            }
            set
            {
                value.ThrowIfNotUtc();
                _displayDate = value;
                NotifyPropertyChanged("DisplayDate");
            }
        }

        public DateTime Combined
        {
            get
            {
                // Joins the local calendar date of DatePart with the local time of day of
                // TimePart, then converts the result to UTC; for example, if TimePart reads 14:30
                // locally, the result is 14:30 local on DatePart's local day, expressed in UTC.
                DateTime result = DatePart.ToLocalTime().Date.Add(TimePart.ToLocalTime().TimeOfDay);
                return result.ToUniversalTime();
            }
        }
    }
}
