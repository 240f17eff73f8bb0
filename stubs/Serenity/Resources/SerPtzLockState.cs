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
        public ISerUserInfo Owner { get; set; }
    }
}
