/*
 * Carries the answer of one ClipCache lookup: whether it was a hit, a partial hit or a miss, the
 * range the cache actually covers, and the clips overlapping it.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public class CacheRequestResult
    {
        public CacheRequestResult(CacheHitStatus status, DateTimeRange range,
            IList<IClipModel> clips)
        {
            Status = status;
            Range = range;
            Clips = clips;
        }

        public CacheHitStatus Status { get; private set; }
        public DateTimeRange Range { get; private set; }
        public IList<IClipModel> Clips { get; private set; }
    }
}
