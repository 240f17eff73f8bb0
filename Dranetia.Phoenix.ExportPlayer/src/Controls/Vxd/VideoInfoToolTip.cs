/*
 * Tooltip that shows a display name and, when the controller reports a non-zero resolution, the
 * video width, height and frame rate. Opening first clears stale content if no usable detail
 * exists, then starts a refresh unless one succeeded within the last five seconds. The refresh
 * asks the controller to update its video information, then formats the new detail. Closing the
 * tooltip, or a refresh that finds no usable detail, clears the content and resets the timestamp,
 * so the next open refreshes again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NodaTime;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Controls.Vxd
{
    public class VideoInfoToolTip : ToolTip
    {
        public IHaveTucsonController TucsonControllerProvider
        {
            get
            {
                return (IHaveTucsonController)GetValue( TucsonControllerProviderProperty );
            }
            set
            {
                SetValue( TucsonControllerProviderProperty, value );
            }
        }

        /// <summary>
        /// Uses the system clock; the other constructor accepts any IClock, which drives the
        /// refresh throttle.
        /// </summary>
        public VideoInfoToolTip()
            : this( SystemClock.Instance )
        {
        }

        public VideoInfoToolTip( IClock clock )
        {
            _clock = clock;
        }

        protected override void OnInitialized( EventArgs e )
        {
            base.OnInitialized( e );
            ClearContent();
        }

        protected override void OnOpened( RoutedEventArgs e )
        {
            // A missing provider or controller yields null here, which leads to the content being
            // cleared.
            VideoDetail info = TucsonControllerProvider?.TucsonController?.GetVideoDetail();

            // A zero width or height is treated the same as having no detail.
            if ( info == null || info.Resolution.Width == 0 || info.Resolution.Height == 0 )
            {
                ClearContent();
            }

            base.OnOpened( e );

            CheckIfVideoInfoShouldBeUpdated();
        }

        protected override void OnClosed( RoutedEventArgs e )
        {
            base.OnClosed( e );
            ClearContent();
        }

        private void CheckIfVideoInfoShouldBeUpdated()
        {
            // For example, if the last update was at 10 s, an open at 13 s gives 3 s, which is
            // under 5 s, so no refresh happens; an open at 16 s triggers one.
            if ( _clock.GetCurrentInstant() - _lastUpdateTime >= MinTimeBetweenUpdates )
            {
                // The returned task is not awaited, so OnOpened returns without waiting for the
                // controller.
                UpdateVideoInfo().RunAsync();
            }
        }

        private async System.Threading.Tasks.Task UpdateVideoInfo()
        {
            // When the provider or controller is missing, update is null and the code goes
            // straight to reading the current detail.
            System.Threading.Tasks.Task update = TucsonControllerProvider?.TucsonController?.UpdateVideoInformation( System.Threading.CancellationToken.None );
            if ( update != null )
            {
                await update;
            }

            VideoDetail info = TucsonControllerProvider?.TucsonController?.GetVideoDetail();

            if ( info == null || info.Resolution.Width == 0 || info.Resolution.Height == 0 )
            {
                ClearContent();
            }
            else
            {
                UpdateContent( info.Resolution.Width, info.Resolution.Height, info.FrameRate );
            }
        }

        private void UpdateContent( double width, double height, float frameRate )
        {
            // The "F0" format rounds each value to a whole number; for example, a frame rate of
            // 29.97 is shown as 30.
            string videoInfo = string.Format( PhoenixStrings.ExportPlayerVideoInfoToolTip, width.ToString( "F0" ), height.ToString( "F0" ), frameRate.ToString( "F0" ) );

            if ( DisplayName.HasValue() )
            {
                // The display name goes on its own line above the video info.
                Content = DisplayName + Environment.NewLine + videoInfo;
            }
            else
            {
                Content = videoInfo;
            }

            // The timestamp is set only after content was filled, so only a successful refresh
            // suppresses later ones.
            _lastUpdateTime = _clock.GetCurrentInstant();
        }

        private void ClearContent()
        {
            Content = DisplayName;
            // Resetting to the epoch makes the next throttle check pass, so the next open
            // refreshes.
            _lastUpdateTime = Instant.FromUnixTimeSeconds( 0 );
        }

        public static readonly DependencyProperty TucsonControllerProviderProperty
            = DependencyProperty.Register( "TucsonControllerProvider", typeof( IHaveTucsonController ), typeof( VideoInfoToolTip ) );

        public string DisplayName
        {
            get
            {
                return (string)GetValue( DisplayNameProperty );
            }
            set
            {
                SetValue( DisplayNameProperty, value );
            }
        }

        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register(
                "DisplayName",
                typeof( string ),
                typeof( VideoInfoToolTip ),
                new FrameworkPropertyMetadata( null ) );

        private static readonly NodaTime.Duration MinTimeBetweenUpdates = NodaTime.Duration.FromSeconds( 5 );

        private readonly IClock _clock;
        /// <summary>
        /// Starts at the epoch, so with a real clock the first open always refreshes.
        /// </summary>
        private Instant _lastUpdateTime = Instant.FromUnixTimeSeconds( 0 );
    }
}
