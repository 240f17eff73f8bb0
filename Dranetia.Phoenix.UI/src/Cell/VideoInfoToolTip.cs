/*
 * Tooltip for a video cell that shows the data source's IP and, once known, the stream's
 * resolution and frame rate from the Tucson controller. Each opening may start a background
 * refresh, but successful refreshes are throttled to one every five seconds through
 * _lastUpdateTime. SetInitialText resets that timestamp to the epoch, so any fall-back to the
 * IP-only text lets the next opening refresh again.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using NodaTime;
using Duration = NodaTime.Duration;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell
{
    public class VideoInfoToolTip : ToolTip
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(ISerDataSource), typeof(VideoInfoToolTip));

        public ISerDataSource DataSource
        {
            get { return (ISerDataSource)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        public static readonly DependencyProperty TucsonControllerProviderProperty = DependencyProperty.Register(
            nameof(TucsonControllerProvider), typeof(IHaveTucsonController), typeof(VideoInfoToolTip));

        public IHaveTucsonController TucsonControllerProvider
        {
            get { return (IHaveTucsonController)GetValue(TucsonControllerProviderProperty); }
            set { SetValue(TucsonControllerProviderProperty, value); }
        }

        /// <summary>
        /// Empty string when no data source is set, so the text shows an empty IP.
        /// </summary>
        private string DataSourceIP => DataSource?.IP ?? string.Empty;

        private static readonly Duration MinTimeBetweenUpdates = Duration.FromSeconds(5);
        /// <summary>
        /// Starts at the epoch, so the first opening always passes the five-second check.
        /// </summary>
        private Instant _lastUpdateTime = Instant.FromSecondsSinceUnixEpoch(0);
        private readonly IClock _clock;

        public VideoInfoToolTip() : this(SystemClock.Instance)
        {
        }

        /// <summary>
        /// Takes the clock used for the throttle; the parameterless constructor uses the system
        /// clock.
        /// </summary>
        public VideoInfoToolTip(IClock clock)
        {
            _clock = clock;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            SetInitialText();
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            var videoDetail = TucsonControllerProvider?.TucsonController?.GetVideoDetail();
            // A missing detail, or a zero width, height or frame rate, means there is no usable
            // data. The text then falls back to the IP and the timestamp is cleared, which forces
            // the refresh below.
            if (videoDetail == null
                || videoDetail.Resolution.Width == 0
                || videoDetail.Resolution.Height == 0
                || videoDetail.FrameRate == 0)
            {
                SetInitialText();
            }

            base.OnOpened(e);
            CheckIfVideoInfoShouldBeUpdated();
        }

        private void CheckIfVideoInfoShouldBeUpdated()
        {
            // Example: a last successful refresh at 100 s and an opening at 103 s gives 3 s, under
            // 5 s, so nothing is fetched; an opening at 105 s or later refreshes.
            var timePassedSinceLastUpdate = _clock.Now - _lastUpdateTime;
            var needToUpdate = timePassedSinceLastUpdate >= MinTimeBetweenUpdates;

            if (!needToUpdate)
            {
                return;
            }

            // Started without awaiting, so opening the tooltip does not wait for the controller
            // call.
            UpdateVideoInfo().RunAsync();
        }

        private async Task UpdateVideoInfo()
        {
            await TucsonControllerProvider?.TucsonController?.UpdateVideoInformation(default);
            var videoDetail = TucsonControllerProvider.TucsonController?.GetVideoDetail();
            if (videoDetail == null
                || videoDetail.Resolution.Width == 0
                || videoDetail.Resolution.Height == 0
                || videoDetail.FrameRate == 0)
            {
                SetInitialText();
            }
            else
            {
                // Only a successful refresh records the time; a failed one leaves the epoch
                // timestamp, so the next opening tries again.
                _lastUpdateTime = _clock.Now;
                Content = string.Format(PhoenixStrings.CameraNameToolTipTextFormat, DataSourceIP,
                    videoDetail.Resolution.Width,
                    videoDetail.Resolution.Height,
                    videoDetail.FrameRate);
            }
        }

        private void SetInitialText()
        {
            _lastUpdateTime = Instant.FromSecondsSinceUnixEpoch(0);
            Content = string.Format(PhoenixStrings.InitialCameraNameToolTipTextFormat, DataSourceIP);
        }
    }
}
