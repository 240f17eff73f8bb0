using System;
using System.Reactive.Subjects;
using System.Windows.Threading;
using NodaTime;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// The state of a playback scrubber: the position shown, the range in view, the speed, and the positions the
    /// user drags or clicks to.
    /// </summary>
    public class PlaybackScrubberBaseViewModel : CommonViewModelBase
    {
        private readonly Subject<DateTime> _dragPositions = new Subject<DateTime>();
        private readonly Subject<DateTime> _seekPositions = new Subject<DateTime>();
        private DateTime _position;
        private bool _isDragging;
        private double _speed;
        private DateTime _startRange;
        private DateTime _endRange;
        private double _scopeInMinutes = 60;

        public PlaybackScrubberBaseViewModel(IDispatcher dispatcher, IClock clock, bool isLive)
        {
            UiDispatcher = dispatcher;
            Clock = clock ?? SystemClock.Instance;
            IsLive = isLive;
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        protected IDispatcher UiDispatcher { get; }

        protected IClock Clock { get; }

        public bool IsLive { get; }

        /// <summary>
        /// The dispatcher of the thread the scrubber was made on, which its views run on.
        /// </summary>
        public Dispatcher Dispatcher { get; }

        public DateTime Position
        {
            get => _position;
            set => Set(ref _position, value);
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
                }
            }
        }

        public TimeSpan Range => EndRange - StartRange;

        public double ScopeInMinutes
        {
            get => _scopeInMinutes;
            set => Set(ref _scopeInMinutes, value);
        }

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
        public void SetPosition(DateTime position, bool seek)
        {
            Position = position;
            if (seek)
            {
                _seekPositions.OnNext(position);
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
