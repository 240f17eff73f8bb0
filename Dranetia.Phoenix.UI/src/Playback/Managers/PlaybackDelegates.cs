/*
 * Declares the delegate types for playback notifications. The range-restricted handler receives
 * the original and the desired DateTimeRange. The jump handler receives an index, a data source
 * id, a nullable time and the speed. Each of the others passes one value: the range, the feedback
 * kind, the position, the speed, the sync group as a read-only list, or VcrModeEventArgs.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public delegate void DateTimeRangeChangedHandler(DateTimeRange range);

    public delegate void DateTimeRangeRestrictedHandler(DateTimeRange originalRange, DateTimeRange desiredRange);

    public delegate void JumpedToTimeHandler(int index, string dataSourceId, DateTime? dateTime, double speed);

    public delegate void PlaybackCommandFeedbackChangedHandler(PlaybackCommandFeedback playbackCommandFeedback);

    public delegate void PositionChangedHandler(DateTime position);

    public delegate void SpeedChangedHandler(double speed);

    public delegate void SyncPlaybackGroupChangedHandler(IReadOnlyList<ICanDoPlayback> syncPlaybackGroup);

    public delegate void VcrModeChangedHandler(VcrModeEventArgs args);
}
