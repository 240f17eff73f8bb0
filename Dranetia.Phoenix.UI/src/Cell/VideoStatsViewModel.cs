/*
 * Supplies live video statistics for a cell's stats display, polling the Tucson controller only
 * while Visibility is Visible. Setting Visibility starts or stops a five-second periodic poll on
 * the injected scheduler. Each poll first refreshes VideoDetail when the stream is flagged as
 * changed, then fetches stats into Stats, whose setter raises change notifications for every
 * property derived from them. DataInterfaces and VideoEncodingConfigs are set from outside and
 * combine with the stats' stream index to pick the current data interface and its configured
 * bitrate. OnStreamChanged clears the stats and flags the next poll to refresh the video detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Extensions;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell
{
    public class VideoStatsViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private readonly IScheduler _scheduler;
        private readonly ILogger _logger;
        private Visibility _visibility;
        /// <summary>
        /// Starts as an empty disposable, so StopPolling can run before any poll has been
        /// scheduled.
        /// </summary>
        private IDisposable _pollSubscription = Disposable.Empty;
        private readonly IHaveTucsonController _tucsonControllerProvider;
        private IReadOnlyList<ISerDataInterface> _dataInterfaces;
        private IReadOnlyList<ISerConfigVideoEncoding> _videoEncodingConfigs;
        private VideoStatistics _stats;
        /// <summary>
        /// Set while a poll is in progress, so a tick that arrives during its awaits is skipped
        /// instead of overlapping it.
        /// </summary>
        private bool _inAPoll;
        private VideoDetail _videoDetail;
        /// <summary>
        /// True at first, so the first poll fetches VideoDetail before any stats.
        /// </summary>
        private bool _hasStreamChanged = true;

        public VideoStatsViewModel(
            IHaveTucsonController tucsonControllerProvider,
            IScheduler scheduler,
            IConfigurationProvider configProvider,
            ILogger logger)
        {
            _tucsonControllerProvider = tucsonControllerProvider;
            _scheduler = scheduler;
            _logger = logger;
            _visibility = Visibility.Hidden;
            // Read once at construction; false when no operations center configuration is
            // returned.
            IsGpuAccelerationEnabledInConfig = configProvider.GetOpsCenterConfiguration()?.EnableGpuDecoding ?? false;
            _stats = DEFAULT_EMPTY_STATS;
            _videoEncodingConfigs = new List<ISerConfigVideoEncoding>();
        }

        private static readonly TimeSpan POLL_INTERVAL = TimeSpan.FromSeconds(5);
        private static readonly CallupTiming DEFAULT_CALLUP_TIMING = new CallupTiming(Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue,
            Instant.MinValue);

        /// <summary>
        /// Must stay declared after DEFAULT_CALLUP_TIMING, because static field initializers run in
        /// textual order.
        /// </summary>
        private static readonly VideoStatistics DEFAULT_EMPTY_STATS =
            new VideoStatistics(0, 0, false, 0, 0, false, DEFAULT_CALLUP_TIMING, 0, null, null);

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                // Polling restarts on every assignment, even when the value is unchanged, so
                // setting Visible again polls at once and restarts the five-second schedule.
                Set(ref _visibility, value);
                if (IsVisible)
                    StartPolling();
                else
                    StopPolling();
            }
        }

        public bool IsGpuAccelerationEnabledInConfig { get; }

        private VideoStatistics Stats
        {
            get { return _stats; }
            set
            {
                // DataInterface, its ordinal and ConfiguredBitrate are notified along with the
                // plain stats, because they depend on StreamIndex.
                _stats = value;

                NotifyPropertyChanged(nameof(ConfiguredBitrate));
                NotifyPropertyChanged(nameof(BitsPerSecond));
                NotifyPropertyChanged(nameof(NumberOfLostPackets));
                NotifyPropertyChanged(nameof(IsGpuAccelerationActive));
                NotifyPropertyChanged(nameof(StreamIndex));
                NotifyPropertyChanged(nameof(DataInterface));
                NotifyPropertyChanged(nameof(DataInterfaceStreamOrdinal));
                NotifyPropertyChanged(nameof(IsKeyFrameOnly));
                NotifyPropertyChanged(nameof(IsLive));
                NotifyPropertyChanged(nameof(CallupTiming));
                NotifyPropertyChanged(nameof(PipelineLatencyMSec));
                NotifyPropertyChanged(nameof(Framerates));
                NotifyPropertyChanged(nameof(DisplayJitter));
            }
        }
        public int BitsPerSecond => Stats.BitsPerSecond;

        public int StreamIndex => Stats.StreamIndex;

        public bool IsKeyFrameOnly => Stats.IsKeyFrameOnly;

        /// <summary>
        /// Reads the controller directly instead of Stats, and reports live when no controller is
        /// available.
        /// </summary>
        public bool IsLive => _tucsonControllerProvider.TucsonController?.IsLive() ?? true;

        public int NumberOfLostPackets => Stats.NumberOfLostPackets;

        public VideoDetail VideoDetail
        {
            get { return _videoDetail; }
            set
            {
                _videoDetail = value;
                NotifyPropertyChanged(nameof(VideoDetail));
            }
        }

        public bool IsGpuAccelerationActive => Stats.IsGpuAccelerationActive;
        public CallupTiming CallupTiming => Stats.CallupTiming;
        public Framerates Framerates => Stats.Framerates;
        public DisplayJitter DisplayJitter => Stats.DisplayJitter;

        public int PipelineLatencyMSec => Stats.PipelineLatencyInMSec;

        public IReadOnlyList<ISerDataInterface> DataInterfaces
        {
            private get { return _dataInterfaces; }
            set
            {
                _dataInterfaces = value;
                NotifyPropertyChanged(nameof(DataInterfaces));
                NotifyPropertyChanged(nameof(DataInterface));
                NotifyPropertyChanged(nameof(ConfiguredBitrate));
            }
        }

        public IReadOnlyList<ISerConfigVideoEncoding> VideoEncodingConfigs
        {
            private get { return _videoEncodingConfigs; }
            set
            {
                if (Set(ref _videoEncodingConfigs, value))
                    NotifyPropertyChanged(nameof(ConfiguredBitrate));
            }
        }

        /// <summary>
        /// Null when DataInterfaces is unset or StreamIndex falls outside it; e.g. with two
        /// interfaces and index 2 there is no element.
        /// </summary>
        public ISerDataInterface DataInterface => DataInterfaces?.ElementAtOrDefault(Stats.StreamIndex);

        public VideoStreamSourceType? DataInterfaceStreamOrdinal => MapStreamOrdinalToConfig();

        public int? ConfiguredBitrate
        {
            get
            {
                // With no mapped ordinal, the interface's own bitrate is used; otherwise the
                // bitrate of the first encoding config for that stream.
                if (DataInterfaceStreamOrdinal == null)
                    return DataInterface?.Bitrate;

                return VideoEncodingConfigs?.Where(vec => vec.Stream == DataInterfaceStreamOrdinal).First().Bitrate;
            }
        }

        private VideoStreamSourceType? MapStreamOrdinalToConfig()
        {
            // No encoding configs means no mapping, which sends ConfiguredBitrate to the data
            // interface's own bitrate.
            if (VideoEncodingConfigs.Count == 0) return null;

            // A null data interface, or an ordinal other than the three listed, maps to null.
            switch (DataInterface?.Ordinal)
            {
                case StreamOrdinal.Primary:
                    return VideoStreamSourceType.Primary;
                case StreamOrdinal.Secondary:
                    return VideoStreamSourceType.Secondary;
                case StreamOrdinal.Third:
                    return VideoStreamSourceType.Third;
                default:
                    return null;
            }
        }

        public void OnStreamChanged()
        {
            _hasStreamChanged = true;
            // Clearing Stats notifies all derived properties at once, so the view shows the empty
            // values until the next poll fills them.
            Stats = DEFAULT_EMPTY_STATS;
        }

        private void StartPolling()
        {
            StopPolling();

            // Makes the first poll after a start or restart refresh VideoDetail.
            _hasStreamChanged = true;
            // An Rx periodic schedule first fires after one interval, so Poll is also called
            // directly to show data at once.
            _pollSubscription = _scheduler.SchedulePeriodic(POLL_INTERVAL, Poll);
            Poll();
        }

        private async void Poll()
        {
            if (_inAPoll)
            {
                return;
            }

            try
            {
                _inAPoll = true;

                if (_hasStreamChanged)
                {
                    _hasStreamChanged = false;
                    // The flag is cleared before the await, so a stream change signalled during
                    // the await is picked up by the next poll.
                    await UpdateVideoInformation();
                }

                // Null when there is no controller; a warning is then logged and the previous
                // stats stay. An empty result from the task also keeps the previous stats.
                var statsTask = _tucsonControllerProvider.TucsonController?.GetVideoStats(true);

                if (statsTask == null)
                {
                    _logger.Warn("Could not poll for stats.");
                    return;
                }

                (await statsTask).Match(() => { }, stats => Stats = stats);
            }
            finally
            {
                // Cleared in finally, so an exception or the early return never leaves later polls
                // skipped.
                _inAPoll = false;
            }
        }

        private async Task UpdateVideoInformation()
        {
            // With no controller, this awaits a completed task and VideoDetail becomes null.
            await (_tucsonControllerProvider.TucsonController?.UpdateVideoInformation(default) ?? Task.CompletedTask);
            VideoDetail = _tucsonControllerProvider.TucsonController?.GetVideoDetail();
        }

        private void StopPolling()
        {
            // Disposing the subscription ends the periodic schedule; nothing here cancels a poll
            // that is already running.
            _pollSubscription.Dispose();
        }

        public bool IsVisible => Visibility == Visibility.Visible;

        public void Dispose()
        {
            StopPolling();
        }
    }
}
