using NodaTime;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A request to play a stream at a speed from a media time, made at a wall-clock time.
    /// </summary>
    public class PlayParameter : IPlayParameter
    {
        public PlayParameter(double speed, Instant time, Instant requestTime, DecoderOperation operation, double resumeSpeed)
        {
            Speed = speed;
            Time = time;
            RequestTime = requestTime;
            DecoderOperation = operation;
            ResumeSpeed = resumeSpeed;
        }

        /// <summary>
        /// The same from wall-clock times (local times are converted, unspecified ones taken as UTC).
        /// </summary>
        public PlayParameter(double speed, System.DateTime time, System.DateTime requestTime, DecoderOperation operation = DecoderOperation.Play, double resumeSpeed = 1.0)
            : this(speed, ToInstant(time), ToInstant(requestTime), operation, resumeSpeed)
        {
        }

        private static Instant ToInstant(System.DateTime time)
        {
            return Instant.FromDateTimeUtc(time.Kind == System.DateTimeKind.Local ? time.ToUniversalTime() : System.DateTime.SpecifyKind(time, System.DateTimeKind.Utc));
        }

        /// <summary>
        /// Plays at the given speed from time, as requested at requestTime.
        /// </summary>
        public PlayParameter(double speed, Instant time, Instant requestTime)
            : this(speed, time, requestTime, DecoderOperation.Play, 1.0)
        {
        }

        public PlayParameter()
            : this(0, default(Instant), default(Instant))
        {
        }

        public double Speed { get; set; }

        public Instant Time { get; set; }

        public Instant RequestTime { get; set; }

        public DecoderOperation DecoderOperation { get; set; }

        public double ResumeSpeed { get; set; }

        /// <summary>
        /// How close to now the playback time may be and still count as close to live.
        /// </summary>
        private static readonly Duration CLOSE_TO_LIVE = Duration.FromSeconds(10);

        private bool _isLive;

        /// <summary>
        /// The media time the request starts from (the same as Time).
        /// </summary>
        public Instant Anchor
        {
            get => Time;
            set => Time = value;
        }

        /// <summary>
        /// When the request was made (the same as RequestTime).
        /// </summary>
        public Instant Initiated
        {
            get => RequestTime;
            set => RequestTime = value;
        }

        /// <summary>
        /// Whether this asks for live video (made by CreateLivePlayParameter).
        /// </summary>
        public bool IsLive()
        {
            return _isLive;
        }

        /// <summary>
        /// Whether the video now playing is live or within a few seconds of it.
        /// </summary>
        public bool IsCloseToLive(IClock clock)
        {
            return _isLive || clock.GetCurrentInstant() - GetCurrentPlaybackTime(clock) <= CLOSE_TO_LIVE;
        }

        /// <summary>
        /// Playing live, the given milliseconds behind the wall clock.
        /// </summary>
        public static PlayParameter CreateLivePlayParameter(int delayMilliseconds)
        {
            Instant now = SystemClock.Instance.GetCurrentInstant();
            return new PlayParameter(1.0, now - Duration.FromMilliseconds(delayMilliseconds), now, DecoderOperation.Play, 1.0) { _isLive = true };
        }

        public PlayParameter MakeCopy()
        {
            return new PlayParameter(Speed, Time, RequestTime, DecoderOperation, ResumeSpeed) { _isLive = _isLive };
        }

        public bool IsPaused()
        {
            return Speed == 0 || DecoderOperation != DecoderOperation.Play;
        }

        public Instant GetCurrentPlaybackTime(IClock clock)
        {
            if (IsPaused())
            {
                return Time;
            }
            Duration elapsed = clock.GetCurrentInstant() - RequestTime;
            return Time + Duration.FromTicks((long)(elapsed.BclCompatibleTicks * Speed));
        }
    }
}
