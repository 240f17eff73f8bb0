using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    /// <summary>
    /// Used to convert a ViewLastTimeSpan minute into the proper format based on its value.
    /// </summary>
    public class ViewLastMinutesToCaptionConverter : MinutesToCaptionConverter
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        public ViewLastMinutesToCaptionConverter()
        {
            ZeroString = PhoenixStrings.TrafficXpertViewLastNeverText;
            OneMinuteString = PhoenixStrings.TrafficXpertViewLast1MinuteText;
            MinutesFormatString = PhoenixStrings.TrafficXpertViewLastMinutesFormatText;
            OneHourString = PhoenixStrings.TrafficXpertViewLast1HourText;
            HoursFormatString = PhoenixStrings.TrafficXpertViewLastHoursFormatText;
            OneDayString = PhoenixStrings.TrafficXpertViewLast24HoursText;
            DaysFormatString = PhoenixStrings.TrafficXpertViewLastDaysFormatText;
        }
    }
}
