using System;
using System.Collections.Concurrent;
using System.Reactive.Disposables;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Hands stream times to whoever subscribed to a controller's id.
    /// </summary>
    public class TimestampProvider : ITimestampProvider
    {
        private readonly ConcurrentDictionary<uint, Action<StreamTime>> _subscribers = new ConcurrentDictionary<uint, Action<StreamTime>>();

        public IDisposable Subscribe(uint id, Action<StreamTime> onTimestamp)
        {
            // Several subscribers to one id are joined into one delegate and called in the order
            // they subscribed.
            _subscribers.AddOrUpdate(id, onTimestamp, (key, existing) => existing + onTimestamp);
            // Disposing removes only this callback. Once the last one is gone the id stays with a
            // null entry, which Publish skips.
            return Disposable.Create(() => _subscribers.AddOrUpdate(id, (Action<StreamTime>)null, (key, existing) => existing - onTimestamp));
        }

        public void Publish(uint id, StreamTime time)
        {
            // An id nobody subscribed to is ignored.
            if (_subscribers.TryGetValue(id, out Action<StreamTime> subscribers))
            {
                subscribers?.Invoke(time);
            }
        }
    }
}
