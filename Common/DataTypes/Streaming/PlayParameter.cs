using NodaTime;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A request to play a stream at a speed from a media time, made at a wall-clock time.
    /// </summary>
    public class PlayParameter : IPlayParameter
    {
        public PlayParameter(double speed, Instant time, Instant requestTime, DecoderOperation decoderOperation, double resumeSpeed)
        {
            Speed = speed;
            Time = time;
            RequestTime = requestTime;
            DecoderOperation = decoderOperation;
            ResumeSpeed = resumeSpeed;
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
        /// Playing live, the given milliseconds behind the wall clock.
        /// </summary>
        public static PlayParameter CreateLivePlayParameter(int delayMilliseconds)
        {
            Instant now = SystemClock.Instance.GetCurrentInstant();
            return new PlayParameter(1.0, now - Duration.FromMilliseconds(delayMilliseconds), now, DecoderOperation.Play, 1.0);
        }

        public PlayParameter MakeCopy()
        {
            return new PlayParameter(Speed, Time, RequestTime, DecoderOperation, ResumeSpeed);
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
