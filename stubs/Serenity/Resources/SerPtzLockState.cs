// Stand-in for the video management server's client SDK (Dranetia.Serenity): a PTZ lock asked for or held.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerPtzLockState
    {
        public SerPtzLockState(uint? expireTimeInSeconds, bool locked)
        {
            ExpireTime = expireTimeInSeconds;
            Lock = locked;
        }

        public uint? ExpireTime { get; }
        public bool Lock { get; }
        /// <summary>
        /// The name of the user holding the lock.
        /// </summary>
        public string Owner { get; set; }
    }
}
