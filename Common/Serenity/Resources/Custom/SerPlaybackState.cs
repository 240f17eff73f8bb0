// Stand-in for the video management server's client SDK (Dranetia.Serenity): the playback state of a cell or tab as stored.
using System;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerPlaybackState : ISerPlaybackState
    {
        public SerPlaybackState()
        {
        }

        public SerPlaybackState(VcrMode mode, double speed, DateTime timestamp, DateTime startRange, DateTime endRange, double playbackScopeInMinutes,
            PlayParameter playParameter = null, bool isMultiTabSyncMode = false)
        {
            VcrMode = mode;
            Speed = speed;
            Timestamp = timestamp;
            StartRange = startRange;
            EndRange = endRange;
            PlaybackScopeInMinutes = playbackScopeInMinutes;
            PlayParameter = playParameter;
            IsMultiTabSyncMode = isMultiTabSyncMode;
        }

        public DateTime Timestamp { get; set; }
        public DateTime StartRange { get; set; }
        public DateTime EndRange { get; set; }
        public double PlaybackScopeInMinutes { get; set; }
        public double Speed { get; set; }
        public VcrMode VcrMode { get; set; }
        public PlayParameter PlayParameter { get; set; }
        public bool IsMultiTabSyncMode { get; set; }

        /// <summary>
        /// Live: playing at normal speed, now.
        /// </summary>
        public static ISerPlaybackState GetLivePlaybackState()
        {
            var now = DateTime.UtcNow;
            return new SerPlaybackState(VcrMode.Play, 1d, now, now, now, 0d);
        }

        public object Clone() => MemberwiseClone();
    }
}
