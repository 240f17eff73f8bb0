namespace Dranetia.Phoenix.UI.Util
{
    using System;

    using NodaTime;

    using Dranetia.Phoenix.DataTypes.Extensions;
    using Dranetia.Serenity.Interfaces.Custom;

    public static class SerPlaybackStateExtensions
    {
        /// <summary>
        /// Returns an updated set of playback state parameters based on the elapsed time between the given state and the clock time.
        /// </summary>
        /// <param name="playbackState">Playback state to base the new values on.</param>
        /// <param name="clock">Clock to measure the current time on.</param>
        /// <returns>The new playback parameters, or null if playback has stopped.</returns>
        /// <exception cref="ArgumentNullException">playbackState is null</exception>
        public static ISerPlaybackState AdjustForElapsedTime(this ISerPlaybackState playbackState, IClock clock)
        {
            if (playbackState == null)
            {
                throw new ArgumentNullException(nameof(playbackState));
            }

            // A missing play parameter means playback has stopped, so null is returned.
            if (playbackState.PlayParameter == null)
            {
                return null;
            }

            var newState = (ISerPlaybackState)playbackState.Clone();
            if (playbackState.PlayParameter == null || playbackState.PlayParameter.IsLive())
            {
                return newState;
            }

            // Every timestamp and range is shifted by the same elapsed span; e.g. a state stamped
            // 10:00 read at a playback time of 10:05 moves forward 5 minutes.
            var stateTimestamp = Instant.FromDateTimeUtc(newState.Timestamp);
            var currentTime = newState.PlayParameter.GetCurrentPlaybackTime(clock);
            var elapsedSinceTimestamp = (currentTime - stateTimestamp).ToTimeSpan();
            newState.Timestamp = playbackState.Timestamp + elapsedSinceTimestamp;
            newState.StartRange += elapsedSinceTimestamp;
            newState.EndRange += elapsedSinceTimestamp;

            // A playback time that has caught up with the clock means playback has become live,
            // and callers receive null.
            if (currentTime >= clock.Now)
            {
                // Playback has concluded -- it's now live.
                return null;
            }
            else
            {
                return newState;
            }
        }
    }
}
