using System;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Tells the media time each video (by its id) has reached.
    /// </summary>
    public interface ITimestampProvider
    {
        IDisposable Subscribe(uint id, Action<StreamTime> onTimestamp);

        void Publish(uint id, StreamTime time);
    }
}
