using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// A request to play a stream at a speed from a media time, made at a wall-clock time.
    /// </summary>
    public interface IPlayParameter
    {
        double Speed { get; }

        Instant Time { get; }

        Instant RequestTime { get; }

        DecoderOperation DecoderOperation { get; }

        double ResumeSpeed { get; }

        /// <summary>
        /// The media time reached now: the start time moved on by the wall-clock time since the request, times the speed.
        /// </summary>
        Instant GetCurrentPlaybackTime(IClock clock);

        Instant Anchor { get; }

        bool IsLive();

        bool IsPaused();
    }
}
