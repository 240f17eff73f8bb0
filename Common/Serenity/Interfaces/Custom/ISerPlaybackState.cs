// Stand-in for the video management server's client SDK (Dranetia.Serenity): the playback state of a cell or tab as stored (kept in Common because it holds Phoenix's play parameter).
using System;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerPlaybackState : ICloneable
    {
        DateTime Timestamp { get; set; }
        DateTime StartRange { get; set; }
        DateTime EndRange { get; set; }
        double PlaybackScopeInMinutes { get; set; }
        double Speed { get; set; }
        VcrMode VcrMode { get; set; }
        PlayParameter PlayParameter { get; set; }
        bool IsMultiTabSyncMode { get; set; }
    }
}
