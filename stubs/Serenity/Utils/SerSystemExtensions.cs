// Stand-in for the video management server's client SDK (Dranetia.Serenity): helpers on a system.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public static class SerSystemExtensions
    {
        public static readonly TimeSpan MAX_TIME_DIFFERENCE = TimeSpan.FromMinutes(2);

        public static async Task<TimeSpan?> GetServerTimeDifferenceFromWorkstationTime(this ISerSystem system)
        {
            var serverTime = await system.GetServerTimeAsync();
            if (serverTime == null)
            {
                return null;
            }
            return (serverTime.Value - DateTimeOffset.UtcNow).Duration();
        }
    }
}
