/*
 * Turns a whole number of seconds into a readable duration label, trying formats from the most
 * detailed down; the first branch that matches wins.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class SecondsToLabelConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Convert.ToInt32 gives 0 for null, which ends in the seconds label with 0; a value it
            // cannot convert throws. Hours, Minutes and Seconds are TimeSpan components, not
            // totals.
            var time = TimeSpan.FromSeconds(System.Convert.ToInt32(value));

            // Example: 3661 seconds fills all three parts with 1, 1 and 1.
            if (time.Hours > 0 && time.Minutes > 0 && time.Seconds > 0) {
                return string.Format(PhoenixStrings.TimeSpanHoursMinutesSecondsLabel, time.Hours, time.Minutes, time.Seconds);
            }

            // This check runs before the hour checks and passes the fractional total for less than
            // an hour. For example, 90 seconds gives 1.5 minutes, and 3600 seconds gives 1 hour.
            if (time.TotalMinutes > 1 && time.TotalMinutes < 60) {
                return string.Format(PhoenixStrings.TimeSpanMinutesLabel, time.TotalMinutes);
            }

            // Only reached at an hour or more. Example: 3660 seconds gives hours 1 and minutes 1.
            if (time.Hours > 0 && time.Minutes > 0) {
                return string.Format(PhoenixStrings.TimeSpanHoursMinutesLabel, time.Hours, time.Minutes);
            }

            // Example: 3601 seconds gives hours 1 and seconds 1.
            if (time.Hours > 0 && time.Seconds > 0) {
                return string.Format(PhoenixStrings.TimeSpanHoursSecondsLabel, time.Hours, time.Seconds);
            }

            // Whole hours. Example: 7200 seconds gives 2.
            if (time.Hours > 0) {
                return string.Format(PhoenixStrings.TimeSpanHoursLabel, time.Hours);
            }

            if (time.Minutes > 0 && time.Seconds > 0) {
                return string.Format(PhoenixStrings.TimeSpanMinutesSecondsLabel, time.Minutes, time.Seconds);
            }

            if (time.Minutes > 1) {
                return string.Format(PhoenixStrings.TimeSpanMinutesLabel, time.Minutes);
            }

            // Exactly 60 seconds lands here, because a TotalMinutes of 1 fails the strict
            // greater-than test above.
            if (time.Minutes == 1) {
                return string.Format(PhoenixStrings.TimeSpanMinuteLabel, time.TotalMinutes);
            }

            // Under a minute. Example: 45 seconds gives 45.
            return string.Format(PhoenixStrings.TimeSpanSecondsLabel, time.Seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
