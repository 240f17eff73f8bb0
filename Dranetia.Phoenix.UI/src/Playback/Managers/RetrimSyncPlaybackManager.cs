/*
 * Drives previous/next clip navigation and saved-range checks for the retrim tab, building on the
 * investigation sync playback behaviour. When the range can be changed, clip jumps move to the
 * ends of Range. Otherwise they work against the view model's RetrimClip and hand off to the
 * export view model's previous/next retrim commands when those can execute. Range updates are
 * compared with the clip's saved start and end, and the view model is told when playback falls
 * outside them. ViewModel must be assigned before a clip jump runs while CanChangeRange is false.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Playback.Investigaton;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Manages playback interaction in retrim mode.
    /// </summary>
    public class RetrimSyncPlaybackManager : InvestigationSyncPlaybackManager
    {
        private RetrimTabViewModel _viewModel;

        public RetrimSyncPlaybackManager(
            IPlaybackScrubberViewModel scrubberViewModel,
            IClipManager clipManager,
            ISchedulerFactory schedulerFactory) :
            base(scrubberViewModel, clipManager, schedulerFactory)
        { }

        /// <summary>
        /// Raises a change notification only when a different instance is assigned.
        /// </summary>
        public RetrimTabViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                if (_viewModel != value)
                {
                    _viewModel = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Within CLIP_START_BUFFER of the clip start, the jump goes to the previous clip; later
        /// than that, it restarts the current clip. For example, with a start of 10:00:00, a
        /// position of 10:00:00.8 is not past 10:00:01, so PreviousRetrimClipCommand runs if it
        /// can; at 10:00:05 playback seeks to 10:00:00 and plays.
        /// </summary>
        public override async Task JumpToPreviousClipAsync(bool giveUserFeedback = false)
        {
            if (giveUserFeedback)
            {
                FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.PreviousClip);
            }

            if (CanChangeRange)
            {
                await Seek(Range.Start, true);
                // After the seek, playback is paused unless the mode is Play.
                if (CurrentVcrMode != VcrMode.Play)
                {
                    await Pause();
                }
            }
            else if (Position > ViewModel.RetrimClip.Start + CLIP_START_BUFFER)
            {
                await Seek(ViewModel.RetrimClip.Start, true);
                await Play();
            }
            else
            {
                // If no previous retrim clip can be selected, this falls back to restarting the
                // current clip.
                if (ViewModel.ExportViewModel.PreviousRetrimClipCommand.CanExecute(ViewModel.RetrimClip))
                {
                    ViewModel.ExportViewModel.PreviousRetrimClipCommand.Execute(ViewModel.RetrimClip);
                }
                else
                {
                    await Seek(ViewModel.RetrimClip.Start, true);
                    await Play();
                }
            }
        }

        public override async Task JumpToNextClipAsync(bool giveUserFeedback = false)
        {
            if (giveUserFeedback)
            {
                FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback.NextClip);
            }

            if (CanChangeRange)
            {
                await Seek(Range.End, true);
                if (CurrentVcrMode != VcrMode.Play)
                {
                    await Pause();
                }
            }
            else
            {
                // Without a next clip, this seeks to the current clip's end and applies the same
                // pause-unless-playing rule as the range branch.
                if (ViewModel.ExportViewModel.NextRetrimClipCommand.CanExecute(ViewModel.RetrimClip))
                {
                    ViewModel.ExportViewModel.NextRetrimClipCommand.Execute(ViewModel.RetrimClip);
                }
                else
                {
                    await Seek(ViewModel.RetrimClip.End, true);
                    if (CurrentVcrMode != VcrMode.Play)
                    {
                        await Pause();
                    }
                }
            }
        }

        /// <summary>
        /// Sets info.OutOfSavedRange on every call that has a clip, but notifies the view model
        /// only when playback lies outside the saved range.
        /// </summary>
        protected override void OnStartEndRangeUpdated(UpdateStartEndRangeInfo info)
        {
            ExportClipModel clip = ViewModel?.RetrimClip;
            if (clip is not null && IsOutOfClipSavedRange(clip, info))
            {
                ViewModel?.OnOutsideOfClipSavedRange(clip, info);
            }
        }

        /// <summary>
        /// Allows bufferMs of tolerance on either side of the saved bounds. For example, with
        /// SavedStart 12:00:00.000 and the default 500, a time of 11:59:59.600 is InRange and
        /// 11:59:59.400 is OutsideStart; a time exactly at a bound plus or minus the buffer still
        /// counts as in range.
        /// </summary>
        private bool IsOutOfClipSavedRange(ExportClipModel clip, UpdateStartEndRangeInfo info, long bufferMs = 500)
        {
            var range = new DateTimeRange(clip.SavedStart, clip.SavedEnd);
            DateTime dt = info.CurrentPlaybackTime;

            if (dt < range.Start.AddMilliseconds(-(bufferMs)))
            {
                info.OutOfSavedRange = PositionSavedRangeType.OutsideStart;
                return true;
            }

            if (dt > range.End.AddMilliseconds(bufferMs))
            {
                info.OutOfSavedRange = PositionSavedRangeType.OutsideEnd;
                return true;
            }

            info.OutOfSavedRange = PositionSavedRangeType.InRange;
            return false;
        }

        /// <summary>
        /// Grace period after the clip start during which Previous moves to the previous clip
        /// instead of restarting the current one.
        /// </summary>
        private static TimeSpan CLIP_START_BUFFER = TimeSpan.FromSeconds(1);
    }
}
