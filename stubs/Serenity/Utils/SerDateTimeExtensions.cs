// Stand-in for the Serenity SDK's time formatting: the server's UTC time strings (round-trip format).
using System;

namespace Dranetia.Serenity.Utils
{
    public static class SerDateTimeExtensions
    {
        public static string ToSerenityUTCString(this DateTime time)
        {
            return time.ToUniversalTime().ToString("o");
        }
    }
}
