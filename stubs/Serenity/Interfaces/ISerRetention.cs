// Stand-in for the video management server's client SDK (Dranetia.Serenity): how far back a recorder holds a data source's video.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRetention
    {
        DateTime? OldestRecording { get; }
    }
}
