using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Converts a number of minutes into a caption, in the largest whole unit (days, hours or minutes); the captions and
    /// formats ({0} = the count) are set by the derived converters.
    /// </summary>
    public class MinutesToCaptionConverter : IValueConverter
    {
        public string ZeroString { get; set; } = "0";
        public string OneMinuteString { get; set; } = "1 min";
        public string MinutesFormatString { get; set; } = "{0} min";
        public string OneHourString { get; set; } = "1 h";
        public string HoursFormatString { get; set; } = "{0} h";
        public string OneDayString { get; set; } = "1 d";
        public string DaysFormatString { get; set; } = "{0} d";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            var minutes = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            if (minutes == 0)
            {
                return ZeroString;
            }
            if (minutes % (24 * 60) == 0)
            {
                var days = minutes / (24 * 60);
                return days == 1 ? OneDayString : string.Format(culture, DaysFormatString, days);
            }
            if (minutes % 60 == 0)
            {
                var hours = minutes / 60;
                return hours == 1 ? OneHourString : string.Format(culture, HoursFormatString, hours);
            }
            return minutes == 1 ? OneMinuteString : string.Format(culture, MinutesFormatString, minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
