using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Drives the recorded playback of one video.
    /// </summary>
    public interface IPlaybackController
    {
        /// <summary>
        /// The last request made of the decoder.
        /// </summary>
        PlayParameter LastRequestedPlayParameter { get; }

        Task Play(PlayParameter playParameter, bool synchronize);

        Task Pause(Instant position);

        /// <summary>
        /// Holds the video at the parameter's time until a play starts it.
        /// </summary>
        Task Queue(PlayParameter playParameter);

        Task StepFrameForward();

        Task StepForward(Instant stepToTime);

        Task StepBackward(Instant stepToTime);

        /// <summary>
        /// The media time the video is at now.
        /// </summary>
        Instant GetCurrentPlaybackTime();

        Task Play(Instant time, double speed, bool waitForOut);

        Task GoLive();

        /// <summary>
        /// Playback has reached a stretch with no recording; ExitGap when it has passed.
        /// </summary>
        Task EnterGap();

        Task ExitGap();

        /// <summary>
        /// Low latency trades smoothness for delay (used while steering a PTZ camera).
        /// </summary>
        Task SetLowLatencyMode(bool isLowLatency);
    }
}
