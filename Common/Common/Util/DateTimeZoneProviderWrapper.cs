using NodaTime;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// The time zones of the machine (the TZDB zones), in one shared place.
    /// </summary>
    public class DateTimeZoneProviderWrapper
    {
        public static DateTimeZoneProviderWrapper Instance { get; } = new DateTimeZoneProviderWrapper();

        public DateTimeZone GetSystemDefault()
        {
            return DateTimeZoneProviders.Tzdb.GetSystemDefault();
        }
    }
}
