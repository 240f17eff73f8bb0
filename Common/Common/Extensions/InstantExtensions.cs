using NodaTime;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class InstantExtensions
    {
        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public static long ToMillisSinceEpoch(this Instant instant)
        {
            return instant.ToUnixTimeMilliseconds();
        }
    }
}
