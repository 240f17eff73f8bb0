/*
 * Abstract base for an export playback manager. It holds speed, duration and VCR mode as bindable
 * properties, wraps five abstract transport handlers in AsyncOneAtATimeCommand instances, and
 * keeps a scrubber view model in step with speed and clip length. Subclasses implement the
 * handlers and call the On* hooks as the player reports state. OnPaused, OnPlaying and
 * OnEndReached recompute CurrentVcrMode from PlaybackSpeed, and that step also pushes the speed to
 * the scrubber. Seeks are announced through the Seeked event by OnSeek. The four speed tables are
 * shared, read-only lists for subclasses to step through.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.ViewModels;

namespace Dranetia.Phoenix.ExportPlayer.Services.PlaybackManager
{
    public abstract class ExportPlaybackManagerBase : CommonViewModelBase, IExportPlaybackManager, IDisposable
    {
        public abstract ExportClipModel CurrentExportClipFileInfo { get; set; }
        public abstract void OnPositionChanged(double position);

        /// <summary>
        /// Each table is wrapped in a ReadOnlyCollection, so Add or Remove calls through IList
        /// throw NotSupportedException. The forward table starts at 2.0, while the reverse table
        /// starts at -1.0.
        /// </summary>
        protected static readonly IList<double> FASTFORWARD_SPEEDS = new ReadOnlyCollection<double>(new List<double>() { 2.0, 4.0, 8.0, 16.0, 32.0, 64.0, 128.0 });
        protected static readonly IList<double> FASTFORWARD_FRACTIONAL_SPEEDS = new ReadOnlyCollection<double>(new List<double>() { 0.125, 0.25, 0.5 });
        protected static readonly IList<double> FASTREVERSE_SPEEDS = new ReadOnlyCollection<double>(new List<double>() { -1.0, -2.0, -4.0, -8.0, -16.0, -32.0, -64.0, -128.0 });
        protected static readonly IList<double> FASTREVERSE_FRACTIONAL_SPEEDS = new ReadOnlyCollection<double>(new List<double>() { -0.125, -0.25, -0.5 });

        private double _playbackSpeed;
        private TimeSpan _duration;
        private VcrMode _currentVcrMode;

        public event EventHandler<EndReachedEventArgs> EndReached;
        public event EventHandler<DateTime> Seeked;

        protected ExportPlaybackManagerBase(IDispatcher dispatcher)
        {
            // The scrubber is built here so it already exists when Initialize and the On* hooks
            // touch it.
            ScrubberViewModel = new ExportPlaybackScrubberViewModel(dispatcher);
            FastReverseCommand = new AsyncOneAtATimeCommand(ExecuteFastReverseCommand);
            StepBackwardCommand = new AsyncOneAtATimeCommand(ExecuteStepBackwardCommand);
            PlayPauseCommand = new AsyncOneAtATimeCommand(ExecutePlayPauseCommand);
            StepForwardCommand = new AsyncOneAtATimeCommand(ExecuteStepForwardCommand);
            FastForwardCommand = new AsyncOneAtATimeCommand(ExecuteFastForwardCommand);
        }

        public virtual void Initialize()
        {
            // Both speeds are set directly without UpdateCurrentVcrMode, so CurrentVcrMode keeps
            // its default until a pause, play or end hook runs.
            PlaybackSpeed = ActualSpeed.NORMAL;
            ScrubberViewModel.Speed = ActualSpeed.NORMAL;
        }

        public virtual void OnStopped()
        { }

        public virtual void OnPaused()
        {
            UpdateCurrentVcrMode();
        }

        public virtual void OnPlaying()
        {
            UpdateCurrentVcrMode();
        }

        public ExportPlaybackScrubberViewModel ScrubberViewModel { get; }

        public IAsyncCommand FastReverseCommand { get; }
        public IAsyncCommand StepBackwardCommand { get; }
        public IAsyncCommand PlayPauseCommand { get; }
        public IAsyncCommand StepForwardCommand { get; }
        public IAsyncCommand FastForwardCommand { get; }
        protected abstract Task ExecuteStepBackwardCommand();
        protected abstract Task ExecuteFastReverseCommand();
        protected abstract Task ExecutePlayPauseCommand();
        protected abstract Task ExecuteStepForwardCommand();
        protected abstract Task ExecuteFastForwardCommand();

        public double PlaybackSpeed
        {
            get
            {
                return _playbackSpeed;
            }
            set
            {
                Set(ref _playbackSpeed, value);
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }

            set
            {
                Set(ref _duration, value, false);
            }
        }

        public VcrMode CurrentVcrMode
        {
            get
            {
                return _currentVcrMode;
            }
            set
            {
                Set(ref _currentVcrMode, value);
            }
        }

        public void OnMediaLengthChanged(double length)
        {
            // The length is taken as ticks (100 ns units) after ClipStart. For example, 10,000,000
            // puts ClipEnd one second after ClipStart.
            DateTime newEnd = ScrubberViewModel.ClipStart.AddTicks((long)length);
            // An unchanged length does nothing, so repeated notifications do not move the scrubber
            // back to ClipStart.
            if (ScrubberViewModel.ClipEnd != newEnd)
            {
                ScrubberViewModel.ClipEnd = newEnd;
                ScrubberViewModel.SetPosition(ScrubberViewModel.ClipStart, true);
            }
        }

        public virtual void OpenFile(ExportClipModel exportClip)
        {
            
        }

        public abstract Task StopPlayer();

        public void OnEndReached(double previousRate = ActualSpeed.STOPPED)
        {
            // The speed is set to STOPPED before the mode is recomputed, so the first branch of
            // UpdateCurrentVcrMode yields Pause. Listeners still get the rate from before the end
            // through LastPlaySpeed.
            PlaybackSpeed = ActualSpeed.STOPPED;
            UpdateCurrentVcrMode();
            EndReached?.Invoke(this, new EndReachedEventArgs
            {
                LastPlaySpeed = previousRate,
            });
        }

        public virtual void Dispose()
        {
        }

        protected virtual void OnSeek(DateTime seekToTime)
        {
            // The event is raised only if someone has subscribed. Subclasses that override this
            // must call the base to keep Seeked firing.
            Seeked?.Invoke(this, seekToTime);
        }

        protected void UpdateCurrentVcrMode()
        {
            // Order matters: negatives before the normal check map every reverse speed to
            // FastReverse; defined fractional forward speeds map to FastForward, and other
            // speeds strictly between 0 and 1 fall through to Pause.
            if (PlaybackSpeed == ActualSpeed.STOPPED)
            {
                CurrentVcrMode = VcrMode.Pause;
            }
            else if (PlaybackSpeed < ActualSpeed.STOPPED)
            {
                CurrentVcrMode = VcrMode.FastReverse;
            }
            else if (PlaybackSpeed == ActualSpeed.NORMAL)
            {
                CurrentVcrMode = VcrMode.Play;
            }
            else if (PlaybackSpeed > ActualSpeed.NORMAL || FASTFORWARD_FRACTIONAL_SPEEDS.Contains(PlaybackSpeed))
            {
                CurrentVcrMode = VcrMode.FastForward;
            }
            else
            {
                CurrentVcrMode = VcrMode.Pause;
            }

            // This runs after every recomputation, even when the mode is unchanged, so the
            // scrubber always shows the current PlaybackSpeed.
            ScrubberViewModel.Speed = PlaybackSpeed;
        }

        public void SeekToStart()
        {
            // Handlers receive this fixed UTC time, not ScrubberViewModel.ClipStart.
            OnSeek(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        }
    }
}
