/*
 * Drives a hand-run test window for the playback scrubber. The constructor builds a test model
 * covering a two-hour range, seeds its clips and one scope, places live time at the midpoint, and
 * attaches a container-resolved view model to the scrubber4 control. Three System.Timers timers
 * simulate time passing: the live-time timer starts at once, and the playback and rolling-range
 * timers stay stopped until their buttons toggle them. Their Elapsed handlers run on thread-pool
 * threads. Only the playback handler goes through DispatchHelper; the others write to the model
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Cell.Models;
using System.ComponentModel;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Playback.Scrubber.View;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Interaction logic for PlaybackScrubberTestWindow.xaml
    /// </summary>
    public partial class PlaybackScrubberTestWindow : Window
    {
        /// <summary>
        /// Advances playback every 100 ms while enabled; toggled by Button_Click.
        /// </summary>
        private readonly System.Timers.Timer _mimicPlaybackTimer;
        /// <summary>
        /// Slides the model's start/end range every second while enabled; toggled by
        /// Button_Click_1.
        /// </summary>
        private readonly System.Timers.Timer _mimicRollingRangeTimer;
        private readonly System.Timers.Timer _liveTimeTimer;

        public PlaybackScrubberTestModel TestModel { get; private set; }
        public PlaybackScrubberTestWindow()
        {
            _mimicPlaybackTimer = new System.Timers.Timer();
            _mimicRollingRangeTimer = new System.Timers.Timer();
            _liveTimeTimer = new System.Timers.Timer();

            TestModel = new PlaybackScrubberTestModel()
            {
                StartTime = DateTime.Parse("2014-08-07 03:00:00 PM").ToUniversalTime(),
                EndTime = DateTime.Parse("2014-08-07  05:00:00 PM").ToUniversalTime(),
                PlaybackScrubberScopes = new List<PlaybackScrubberScopeModel>()
                {
                    new PlaybackScrubberScopeModel(30, "30sec",5),
                }
            };
            // Sets live time to the midpoint of the range: 3 PM to 5 PM spans two hours, so half
            // (one hour) is subtracted from the end, giving 4 PM. The result is tagged Utc because
            // the ticks come from UTC-converted values.
            TestModel.LiveTime = new DateTime(TestModel.EndTime.Ticks - (TestModel.EndTime.Ticks - TestModel.StartTime.Ticks) / 2, DateTimeKind.Utc);

            // Position is a double holding a tick count, starting at the range start.
            TestModel.Position = TestModel.StartTime.Ticks;
            InitializeComponent();
            // Closing this window shuts down the whole application.
            this.Closed += (s, e) => Application.Current.Shutdown();

            _mimicPlaybackTimer.Elapsed += _mimicPlaybackTimer_Elapsed;
            _mimicPlaybackTimer.AutoReset = true;
            _mimicPlaybackTimer.Interval = 100;

            _mimicRollingRangeTimer.Elapsed += _mimicRollingRangeTimer_Elapsed;
            _mimicRollingRangeTimer.AutoReset = true;
            _mimicRollingRangeTimer.Interval = 1000;

            _liveTimeTimer.Elapsed += _liveTimeTimer_Elapsed;
            _liveTimeTimer.AutoReset = true;
            _liveTimeTimer.Interval = 1000;

            // Only the live-time timer is started here; the other two begin disabled.
            _liveTimeTimer.Start();

            // Unity's ParameterOverride matches by name, so "isLiveTimerEnabled" must match the
            // name of a constructor parameter of the resolved view model.
            scrubber4.ViewModel = Unity.UnityContainerExtensions.Resolve<PlaybackScrubberV2ViewModel>(Common.ViewModel.CommonViewModelLocator.Container,
                new Unity.Resolution.ParameterOverride("isLiveTimerEnabled", true));
            scrubber4.ViewModel.Clips = TestModel.Clips;
            // The scrubber's position starts at the current clock time, not at the test model's
            // range.
            scrubber4.ViewModel.Position = DateTime.UtcNow;
            scrubber4.ViewModel.StayExpanded = true;
            scrubber4.ViewModel.AlwaysShowKnobTooltip = true;
        }

        void _liveTimeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Adds the timer interval (1000 ms) on every tick, so live time keeps pace with real
            // time.
            TestModel.LiveTime = TestModel.LiveTime.AddMilliseconds(_liveTimeTimer.Interval);
        }

        void _mimicRollingRangeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Both ends move by the same second, so the range keeps its two-hour width while
            // rolling forward.
            TestModel.StartTime = TestModel.StartTime.AddSeconds(1);
            TestModel.EndTime = TestModel.EndTime.AddSeconds(1);
        }

        void _mimicPlaybackTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Both position updates are handed to DispatchHelper together with this window.
            Common.Threading.DispatchHelper.DispatchIfNeededAsync(this, () =>
            {
                // A 1000 ms TimeSpan is 10,000,000 ticks. Adding it every 100 ms moves playback
                // one second per tenth of a second, about ten times real speed.
                TestModel.Position += new TimeSpan(0, 0, 0, 0, 1000).Ticks;
                this.scrubber4.ViewModel.Position = this.scrubber4.ViewModel.Position.AddSeconds(1);
            }
                );
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _mimicPlaybackTimer.Enabled = !_mimicPlaybackTimer.Enabled;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            _mimicRollingRangeTimer.Enabled = !_mimicRollingRangeTimer.Enabled;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            scrubber4.ViewModel.StayExpanded = !scrubber4.ViewModel.StayExpanded;
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Snaps the scrubber knob to its view model's own live time, not to
            // TestModel.LiveTime.
            scrubber4.ViewModel.Position = scrubber4.ViewModel.LiveTime;
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            scrubber4.ViewModel.AlwaysShowKnobTooltip = !scrubber4.ViewModel.AlwaysShowKnobTooltip;
        }



    }

    /// <summary>
    /// Bindable state for the test window. Each setter compares against the stored value and raises
    /// a change notification only when the value differs.
    /// </summary>
    public class PlaybackScrubberTestModel : SeObservableObject
    {
        public ObservableCollection<ClipModelBase> Clips { get; private set; }
        public PlaybackScrubberTestModel()
        {
            // Four clips are added in non-chronological order (the 8–9 AM clip is added last), and
            // only the second clip is marked as an alarm.
            Clips = new ObservableCollection<ClipModelBase>();

            Clips.Add(new VideoClipModel(null, null)
            {
                StartTime = DateTime.Parse("2014-08-07 09:00:00 AM").ToUniversalTime(),
                EndTime = DateTime.Parse("2014-08-07 10:30:00 AM").ToUniversalTime(),

            });
            Clips.Add(new VideoClipModel(null, null)
            {
                StartTime = DateTime.Parse("2014-08-07 01:15:00 PM").ToUniversalTime(),
                EndTime = DateTime.Parse("2014-08-07 03:45:00 PM").ToUniversalTime(),
                ClipType = Serenity.Interfaces.ClipType.Alarm
            });
            Clips.Add(new VideoClipModel(null, null)
            {
                StartTime = DateTime.Parse("2014-08-07 04:00:00 PM").ToUniversalTime(),
                EndTime = DateTime.Parse("2014-08-07 05:30:00 PM").ToUniversalTime(),
            });
            Clips.Add(new VideoClipModel(null, null)
            {
                StartTime = DateTime.Parse("2014-08-07 08:00:00 AM").ToUniversalTime(),
                EndTime = DateTime.Parse("2014-08-07 09:00:00 AM").ToUniversalTime(),
            });



        }
        private DateTime _startTime;
        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    NotifyPropertyChanged(@"StartTime");
                }
            }
        }

        private DateTime _endTime;
        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime != value)
                {
                    _endTime = value;
                    NotifyPropertyChanged(@"EndTime");
                }
            }
        }

        private double _position;
        public double Position
        {
            get { return _position; }
            set
            {
                // Exact double comparison; any tick difference counts as a change.
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged(@"Position");
                }
            }
        }

        private bool _isLive;
        public bool IsLive
        {
            get { return _isLive; }
            set
            {
                if (_isLive != value)
                {
                    _isLive = value;
                    NotifyPropertyChanged(@"IsLive");
                }
            }
        }
        private System.DateTime _liveTime;
        public System.DateTime LiveTime
        {
            get { return _liveTime; }
            set
            {
                if (_liveTime != value)
                {
                    _liveTime = value;
                    NotifyPropertyChanged(@"LiveTime");
                }
            }
        }

        private List<PlaybackScrubberScopeModel> _playbackScrubberScopes;
        public List<PlaybackScrubberScopeModel> PlaybackScrubberScopes
        {
            get { return _playbackScrubberScopes; }
            set
            {
                if (_playbackScrubberScopes != value)
                {
                    _playbackScrubberScopes = value;
                    NotifyPropertyChanged(@"PlaybackScrubberScopes");
                }
            }
        }


    }
}
