/*
 * Holds the calendar picker's state as three linked values: the full Timestamp, a TimeOnly value
 * that carries the separately edited time of day, and CalendarTarget, which is the same day at
 * midnight for the calendar. Setting one realigns the others, and the equality check in each
 * setter ends the chain of updates they trigger in each other.
 */
using System;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    public class BookmarkListCalendarViewModel : SeViewModelBase
    {
        private DateTime _timestamp = DateTime.Now;
        private DateTime _timeOnly = DateTime.Now;
        private DateTime _calendarTarget;
        private bool _isCurrentTimeButtonKeyboardFocused;
        private bool _isGoButtonKeyboardFocused;

        /// <summary>The combined date and time set by the DateTimePickers</summary>
        public DateTime Timestamp
        {
            get { return _timestamp; }
            set
            {
                // Example: setting a new day at 14:30 stores that value, and CalendarTarget then
                // strips it to midnight and moves TimeOnly onto the new day. The Timestamp that
                // CalendarTarget rebuilds equals this value, so this guard stops the loop.
                if (_timestamp != value)
                {
                    _timestamp = value;
                    NotifyPropertyChanged("Timestamp");

                    CalendarTarget = value;
                }
            }
        }

        /// <summary>Toupdate the time portion of the Timestamp without affecting the date portion</summary>
        public DateTime TimeOnly
        {
            get { return _timeOnly; }
            set
            {
                // The date always comes from Timestamp, so a value that carries another day
                // contributes only its time of day.
                var date = Timestamp.Date;
                var timeOnly = date.Add(value.TimeOfDay);

                if (_timeOnly != timeOnly)
                {
                    _timeOnly = timeOnly;
                    NotifyPropertyChanged("TimeOnly");
                }
            }
        }

        /// <summary>The value to which the calendar is bound</summary>
        public DateTime CalendarTarget
        {
            get { return _calendarTarget; }
            set
            {
                var date = value.Subtract(value.TimeOfDay); // Calendar treats value as "00:00" on selected day, so match it...
                if (_calendarTarget != date)
                {
                    // Stored before Timestamp is reassigned. When Timestamp calls back into this
                    // setter, it finds the same day and returns without further changes.
                    _calendarTarget = date;
                    NotifyPropertyChanged("CalendarTarget");

                    // ...and if the calendar value changed, update our underlying target value.
                    var newTimestamp = date.Add(Timestamp.TimeOfDay);
                    Timestamp = newTimestamp;

                    // TimeOnly keeps its own time of day but moves to the newly selected day.
                    var newTimeOnly = date.Add(_timeOnly.TimeOfDay);
                    TimeOnly = newTimeOnly;
                }
            }
        }

        public bool IsCurrentTimeButtonKeyboardFocused
        {
            get { return _isCurrentTimeButtonKeyboardFocused; }
            set
            {
                if (_isCurrentTimeButtonKeyboardFocused != value)
                {
                    _isCurrentTimeButtonKeyboardFocused = value;
                    NotifyPropertyChanged("IsCurrentTimeButtonKeyboardFocused");
                }
            }
        }

        public bool IsGoButtonKeyboardFocused
        {
            get { return _isGoButtonKeyboardFocused; }
            set
            {
                if (_isGoButtonKeyboardFocused != value)
                {
                    _isGoButtonKeyboardFocused = value;
                    NotifyPropertyChanged("IsGoButtonKeyboardFocused");
                }
            }
        }
    }
}
