using System;
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Core.Components;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class CalendarPanelModelTests
    {
        [Fact]
        public void Combined_TakesTheDayFromDatePartAndTheTimeFromTimePart()
        {
            var model = new CalendarPanelModel();
            var changes = new List<string>();
            model.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // Both inputs start as local times and are turned into UTC, because the setters refuse
            // any other kind.
            var day = new DateTime(2024, 3, 10, 12, 0, 0, DateTimeKind.Local).ToUniversalTime();
            var time = new DateTime(2020, 1, 1, 8, 45, 30, DateTimeKind.Local).ToUniversalTime();

            model.DatePart = day;
            model.TimePart = time;

            // The day comes from DatePart and the clock time from TimePart, both read as local
            // time and turned back into UTC. The year of TimePart is dropped.
            Assert.Equal(new DateTime(2024, 3, 10, 8, 45, 30, DateTimeKind.Local).ToUniversalTime(), model.Combined);
            Assert.Equal(DateTimeKind.Utc, model.Combined.Kind);
            // Combined raises no change of its own. Only the two parts do.
            Assert.Equal(new[] { "DatePart", "TimePart" }, changes);
        }

        [Fact]
        public void NonUtcTimes_AreRefused()
        {
            var model = new CalendarPanelModel();

            Assert.Throws<ArgumentException>(() => model.DatePart = new DateTime(2024, 3, 10, 0, 0, 0, DateTimeKind.Local));
            // A DateTime built without a kind is Unspecified, and it is refused as well.
            Assert.Throws<ArgumentException>(() => model.TimePart = new DateTime(2024, 3, 10));
            Assert.Throws<ArgumentException>(() => model.DisplayDate = DateTime.Now);
        }
    }
}
