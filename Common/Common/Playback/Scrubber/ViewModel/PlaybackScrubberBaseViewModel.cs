using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// The state of a playback scrubber: the position shown, the range in view, the speed, and the positions the
    /// user drags or clicks to.
    /// </summary>
    public class PlaybackScrubberBaseViewModel : CommonViewModelBase, IPlaybackScrubberViewModel
    {
        private readonly Subject<DateTime> _dragPositions = new Subject<DateTime>();
        private readonly Subject<DateTime> _seekPositions = new Subject<DateTime>();
        private DateTime _position;
        private bool _isDragging;
        private double _speed;
        private DateTime _startRange;
        private DateTime _endRange;
        private double _scopeInMinutes = 60;
        private readonly FeedbackHelper _feedbackHelper;
        private readonly DispatcherTimer _liveTimer;
        private DateTime _seekToPosition;
        private DateTime _liveTime = DateTime.UtcNow;
        private DateTime _visibleEndRange;
        private bool _isLive;
        private bool _isVisible = true;
        private bool _isExpanded;
        private bool _stayExpanded;
        private bool _alwaysShowKnobTooltip;
        private bool _neverShowKnobTooltip;
        private bool _isThumbnailTooltipEnabled = true;
        private bool _isThumbnailToolTipVisible;
        private bool _ignoreMouse;
        private bool _isLiveAreaWithinCurrentRange;
        private bool _isLiveAreaWithinViewPort;
        private PlaybackCommandFeedback _visibleCommandFeedback;
        private bool _clipExistsAtPosition;

        /// <summary>
        /// With the live timer enabled, LiveTime follows the clock every second.
        /// </summary>
        public PlaybackScrubberBaseViewModel(IDispatcher dispatcher, IUserPreferencesProvider userPreferencesProvider, bool isLiveTimerEnabled)
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            _feedbackHelper = new FeedbackHelper(this, userPreferencesProvider);
            if (isLiveTimerEnabled)
            {
                _liveTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background, (s, e) => LiveTime = DateTime.UtcNow, Dispatcher);
            }
        }

        public bool IsLive
        {
            get => _isLive;
            set => Set(ref _isLive, value);
        }

        /// <summary>
        /// The dispatcher of the thread the scrubber was made on, which its views run on.
        /// </summary>
        public Dispatcher Dispatcher { get; }

        /// <summary>
        /// The position shown; a position that leaves the range (or comes within RangeEdgeBuffer of its edges) moves
        /// the range to it, except while the user drags.
        /// </summary>
        public DateTime Position
        {
            get => _position;
            set
            {
                if (!Set(ref _position, value))
                {
                    return;
                }
                if (!IsDragging && (!IsValidRange() || value < StartRange + RangeEdgeBuffer || value > EndRange - RangeEdgeBuffer))
                {
                    UpdateRange(value);
                }
                UpdateClipExistsAtPosition();
            }
        }

        public bool IsDragging
        {
            get => _isDragging;
            set => Set(ref _isDragging, value);
        }

        public double Speed
        {
            get => _speed;
            set => Set(ref _speed, value);
        }

        public DateTime StartRange
        {
            get => _startRange;
            set
            {
                if (Set(ref _startRange, value))
                {
                    RaisePropertyChanged(nameof(Range));
                    UpdateLiveAreaFlags();
                }
            }
        }

        public DateTime EndRange
        {
            get => _endRange;
            set
            {
                if (Set(ref _endRange, value))
                {
                    RaisePropertyChanged(nameof(Range));
                    UpdateLiveAreaFlags();
                }
            }
        }

        public TimeSpan Range => EndRange - StartRange;

        public double ScopeInMinutes
        {
            get => _scopeInMinutes;
            set
            {
                if (Set(ref _scopeInMinutes, value) && Position != default(DateTime))
                {
                    UpdateRange(Position);
                }
            }
        }

        /// <summary>
        /// The position the user asked to play from; playback managers watch its PropertyChanged.
        /// </summary>
        public DateTime SeekToPosition
        {
            get => _seekToPosition;
            set
            {
                _seekToPosition = value;
                RaisePropertyChanged(nameof(SeekToPosition));
                _seekPositions.OnNext(value);
            }
        }

        /// <summary>
        /// The time of the live video; nothing is recorded past it.
        /// </summary>
        public DateTime LiveTime
        {
            get => _liveTime;
            set
            {
                if (Set(ref _liveTime, value))
                {
                    UpdateLiveAreaFlags();
                }
            }
        }

        /// <summary>
        /// The time at the right edge of the part of the scrubber in view.
        /// </summary>
        public DateTime VisibleEndRange
        {
            get => _visibleEndRange;
            set
            {
                if (Set(ref _visibleEndRange, value))
                {
                    UpdateLiveAreaFlags();
                }
            }
        }

        /// <summary>
        /// How close to the edge of the range the position may come before the range moves to it.
        /// </summary>
        public TimeSpan RangeEdgeBuffer { get; set; }

        public bool IsLiveAreaWithinCurrentRange
        {
            get => _isLiveAreaWithinCurrentRange;
            private set
            {
                if (Set(ref _isLiveAreaWithinCurrentRange, value))
                {
                    IsLiveAreaWithinCurrentRangeChanged();
                }
            }
        }

        public bool IsLiveAreaWithinViewPort
        {
            get => _isLiveAreaWithinViewPort;
            private set
            {
                if (Set(ref _isLiveAreaWithinViewPort, value))
                {
                    IsLiveAreaWithinViewPortChanged();
                }
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (Set(ref _isVisible, value))
                {
                    IsVisibleChanged();
                }
            }
        }

        /// <summary>
        /// True between Setup and Cleanup.
        /// </summary>
        public bool IsViewModelActive { get; private set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        public bool StayExpanded
        {
            get => _stayExpanded;
            set
            {
                if (Set(ref _stayExpanded, value))
                {
                    IsExpanded = value;
                }
            }
        }

        public bool AlwaysShowKnobTooltip
        {
            get => _alwaysShowKnobTooltip;
            set => Set(ref _alwaysShowKnobTooltip, value);
        }

        public bool NeverShowKnobTooltip
        {
            get => _neverShowKnobTooltip;
            set => Set(ref _neverShowKnobTooltip, value);
        }

        public bool IsThumbnailTooltipEnabled
        {
            get => _isThumbnailTooltipEnabled;
            set => Set(ref _isThumbnailTooltipEnabled, value);
        }

        public bool IsThumbnailToolTipVisible
        {
            get => _isThumbnailToolTipVisible;
            set => Set(ref _isThumbnailToolTipVisible, value);
        }

        public bool IgnoreMouse
        {
            get => _ignoreMouse;
            set => Set(ref _ignoreMouse, value);
        }

        public bool IsScrubberContextMenuOpen { get; set; }

        public DateTime TimeOnMouseRightClickPosition { get; set; }

        public PlaybackCommandFeedback VisibleCommandFeedback
        {
            get => _visibleCommandFeedback;
            set => Set(ref _visibleCommandFeedback, value);
        }

        /// <summary>
        /// The zoom scopes offered, smallest first.
        /// </summary>
        public IReadOnlyList<PlaybackScrubberScopeModel> Scopes { get; set; } = new List<PlaybackScrubberScopeModel>();

        /// <summary>
        /// The positions passed while the user drags the knob.
        /// </summary>
        public IObservable<DateTime> DragPositionObservable => _dragPositions;

        /// <summary>
        /// The positions the user asks to play from (a click, or the end of a drag).
        /// </summary>
        public IObservable<DateTime> SeekToPositionObservable => _seekPositions;

        /// <summary>
        /// Moves the knob; with seek true playback is asked to move there too.
        /// </summary>
        public void SetPosition(DateTime position, bool seek = false)
        {
            Position = position;
            if (seek)
            {
                SeekToPosition = position;
            }
        }

        public void DragTo(DateTime position)
        {
            IsDragging = true;
            Position = position;
            _dragPositions.OnNext(position);
        }

        public void EndDrag()
        {
            IsDragging = false;
            _seekPositions.OnNext(Position);
        }

        /// <summary>
        /// Whether a clip is recorded at the position shown.
        /// </summary>
        public bool ClipExistsAtPosition
        {
            get => _clipExistsAtPosition;
            private set => Set(ref _clipExistsAtPosition, value);
        }

        protected void UpdateClipExistsAtPosition()
        {
            ClipExistsAtPosition = GetClipExistsAtPosition(Position);
        }

        public bool IsValidRange()
        {
            return EndRange > StartRange;
        }

        /// <summary>
        /// Ties the view model to its view and starts following live time.
        /// </summary>
        public virtual void Setup(DependencyObject associatedView)
        {
            IsViewModelActive = true;
            _liveTimer?.Start();
        }

        public override void Cleanup()
        {
            _liveTimer?.Stop();
            IsViewModelActive = false;
            base.Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
        }

        public void HideThumbnailToolTip()
        {
            IsThumbnailToolTipVisible = false;
        }

        public void CurrentFeedbackChanged(PlaybackCommandFeedback feedback)
        {
            _feedbackHelper.CurrentFeedbackChanged(feedback);
        }

        public virtual bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null)
        {
            return false;
        }

        public virtual Task JumpToNextClipAsync()
        {
            return Task.CompletedTask;
        }

        public virtual Task JumpToPreviousClipAsync()
        {
            return Task.CompletedTask;
        }

        public virtual void RefreshClips()
        {
        }

        public virtual bool IsThumbnailAvailable(DateTime timestamp)
        {
            return false;
        }

        public virtual Task ExecuteThumbnailRequest(LoadThumbnailRequest request)
        {
            return Task.CompletedTask;
        }

        protected virtual void IsLiveAreaWithinCurrentRangeChanged()
        {
        }

        protected virtual void IsLiveAreaWithinViewPortChanged()
        {
        }

        protected virtual void IsVisibleChanged()
        {
        }

        private void UpdateLiveAreaFlags()
        {
            IsLiveAreaWithinCurrentRange = StartRange <= LiveTime && LiveTime <= EndRange;
            IsLiveAreaWithinViewPort = IsLiveAreaWithinCurrentRange && (VisibleEndRange == default(DateTime) || LiveTime <= VisibleEndRange);
        }

        /// <summary>
        /// Puts the range of ScopeInMinutes around the centre given.
        /// </summary>
        protected virtual void UpdateRange(DateTime rangeCenter)
        {
            TimeSpan half = TimeSpan.FromMinutes(ScopeInMinutes / 2);
            StartRange = rangeCenter - half;
            EndRange = rangeCenter + half;
        }
    }
}
