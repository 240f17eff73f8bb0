// Stand-in for the video engine's playback control: a plain replacement that lets the client's code run.
using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the playback control of the video engine: it keeps the requests made of the decoder and reports
    /// the media time they put the video at; no video is decoded.
    /// </summary>
    public class PlaybackController : IPlaybackController
    {
        private readonly IClock _clock;
        private readonly System.Action<Instant> _onPosition;

        public PlaybackController(PlayParameter startParameter, IClock clock, System.Action<Instant> onPosition)
        {
            _clock = clock;
            _onPosition = onPosition;
            LastRequestedPlayParameter = startParameter.MakeCopy();
        }

        /// <summary>
        /// The frame interval of the stand-in decoder (a nominal 30 frames a second).
        /// </summary>
        public static readonly Duration FrameInterval = Duration.FromTicks(System.TimeSpan.TicksPerSecond / 30);

        public PlayParameter LastRequestedPlayParameter { get; private set; }

        public Instant GetCurrentPlaybackTime()
        {
            return LastRequestedPlayParameter.GetCurrentPlaybackTime(_clock);
        }

        public Task Play(Instant time, double speed, bool waitForOut)
        {
            return Apply(new PlayParameter(speed, time, _clock.GetCurrentInstant(), DecoderOperation.Play, speed));
        }

        public Task GoLive()
        {
            var live = PlayParameter.CreateLivePlayParameter(0);
            live.Time = _clock.GetCurrentInstant();
            live.RequestTime = live.Time;
            return Apply(live);
        }

        public Task EnterGap()
        {
            return Task.CompletedTask;
        }

        public Task ExitGap()
        {
            return Task.CompletedTask;
        }

        public Task SetLowLatencyMode(bool isLowLatency)
        {
            return Task.CompletedTask;
        }

        public Task Play(PlayParameter playParameter, bool synchronize)
        {
            return Apply(playParameter.MakeCopy());
        }

        public Task Pause(Instant position)
        {
            return Apply(new PlayParameter(0, position, _clock.GetCurrentInstant(), DecoderOperation.Pause, LastRequestedPlayParameter.ResumeSpeed));
        }

        public Task Queue(PlayParameter playParameter)
        {
            return Apply(playParameter.MakeCopy());
        }

        public Task StepFrameForward()
        {
            Instant current = LastRequestedPlayParameter.GetCurrentPlaybackTime(_clock);
            return Step(current + FrameInterval);
        }

        public Task StepForward(Instant stepToTime)
        {
            return Step(stepToTime);
        }

        public Task StepBackward(Instant stepToTime)
        {
            return Step(stepToTime);
        }

        private Task Step(Instant time)
        {
            return Apply(new PlayParameter(0, time, _clock.GetCurrentInstant(), DecoderOperation.Stepped, LastRequestedPlayParameter.ResumeSpeed));
        }

        private Task Apply(PlayParameter parameter)
        {
            LastRequestedPlayParameter = parameter;
            _onPosition?.Invoke(parameter.GetCurrentPlaybackTime(_clock));
            return Task.CompletedTask;
        }
    }
}
