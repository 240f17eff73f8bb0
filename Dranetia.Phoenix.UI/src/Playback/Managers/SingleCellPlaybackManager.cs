/*
 * Plays back one cell: the constructor adds that cell to the base class's playback group and
 * attaches a gap monitor built from this manager, the cell and the scheduler factory. Disposing
 * releases the monitor, then the base class.
 */
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.Common.Threading;
using NodaTime;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public class SingleCellPlaybackManager : PlaybackManagerBase
    {
        private readonly GapMonitor _gapMonitor;

        public SingleCellPlaybackManager(ICanDoPlayback canDoPlayback, IPlaybackScrubberViewModel scrubberViewModel, ISchedulerFactory schedulerFactory)
            : base(scrubberViewModel, schedulerFactory)
        {
            PlaybackGroup.Add(canDoPlayback);
            _gapMonitor = new GapMonitor(this, canDoPlayback, schedulerFactory);
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check keeps the monitor from being disposed twice, and base.Dispose
            // is still called either way.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _gapMonitor.Dispose();
                }
            }

            base.Dispose(disposing);
        }

    }
}
