using System;
using Dranetia.Phoenix.UI.Prime.BookmarkList;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// The bookmark list's calendar: the picked day and the picked time of day make one moment.
    /// </summary>
    public class BookmarkCalendarTests
    {
        [Fact]
        public void PickingADayKeepsTheTimeOfDay()
        {
            var calendar = new BookmarkListCalendarViewModel { Timestamp = new DateTime(2026, 3, 5, 9, 15, 0) };

            // Only the date of the picked value counts. Its 17:40 is dropped and the 09:15 of
            // Timestamp is kept.
            calendar.CalendarTarget = new DateTime(2026, 3, 9, 17, 40, 0);

            Assert.Equal(new DateTime(2026, 3, 9), calendar.CalendarTarget);
            Assert.Equal(new DateTime(2026, 3, 9, 9, 15, 0), calendar.Timestamp);
            Assert.Equal(new DateTime(2026, 3, 9), calendar.TimeOnly.Date);
        }

        [Fact]
        public void TimeOfDayNeverMovesTheDay()
        {
            var calendar = new BookmarkListCalendarViewModel { Timestamp = new DateTime(2026, 3, 5, 9, 15, 0) };

            // Only the time of day is taken. The 2020-01-01 date is replaced by 2026-03-05, and
            // Timestamp stays at 09:15.
            calendar.TimeOnly = new DateTime(2020, 1, 1, 22, 5, 0);

            Assert.Equal(new DateTime(2026, 3, 5, 22, 5, 0), calendar.TimeOnly);
            Assert.Equal(new DateTime(2026, 3, 5, 9, 15, 0), calendar.Timestamp);
        }
    }
}
