/*
 * Selects whether a total time shows as hours, minutes and seconds or as days.
 */
namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    public enum TotalTimeConvertType
    {
        HoursMinutesSeconds,
        Days,
    }
}
