using System.Collections.Generic;
using NodaTime;

namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// When each step of a video call-up (request, connect, first frame...) happened, in order.
    /// </summary>
    public class CallupTiming
    {
        public CallupTiming(params Instant[] stepTimes)
        {
            StepTimes = stepTimes;
        }

        public IReadOnlyList<Instant> StepTimes { get; }
    }
}
