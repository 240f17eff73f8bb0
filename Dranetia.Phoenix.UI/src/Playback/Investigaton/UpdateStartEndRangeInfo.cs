/*
 * Holds a snapshot of playback state: times, VCR mode, whether the last frame or position falls
 * outside a saved range, with setters that only this assembly can call.
 */
using System;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Investigaton
{
    public class UpdateStartEndRangeInfo
    {
        public DateTime CurrentTime { get; internal set; }

        public DateTime CurrentPlaybackTime { get; internal set; }

        public bool IsLastFrameTimeOutOfRange { get; internal set; }

        public VcrMode CurrentVcrMode { get; internal set; }

        public PositionSavedRangeType OutOfSavedRange { get; internal set; }
    }
}
