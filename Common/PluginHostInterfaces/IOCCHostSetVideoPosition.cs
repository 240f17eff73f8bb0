using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostSetVideoPosition
    {
        /// <summary>
        /// The position is an absolute UTC time, not an offset into the video.
        /// </summary>
        void SetVideoPosition(DateTime utcTime);
    }
}
