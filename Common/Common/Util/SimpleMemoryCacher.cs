using System;
using System.Runtime.Caching;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Keeps objects by key for a while after their last use (sliding expiration); an entry that expires (not one
    /// removed by the caller) is disposed when disposeOnExpiration is set.
    /// </summary>
    public class SimpleMemoryCacher<T> where T : class
    {
        private readonly MemoryCache _cache;
        private readonly TimeSpan _expirationInterval;
        private readonly bool _disposeOnExpiration;

        public SimpleMemoryCacher(string name, TimeSpan expirationInterval, bool disposeOnExpiration)
        {
            _cache = new MemoryCache(name);
            _expirationInterval = expirationInterval;
            _disposeOnExpiration = disposeOnExpiration;
        }

        public void AddOrUpdate(string key, T value)
        {
            _cache.Set(key, value, new CacheItemPolicy
            {
                SlidingExpiration = _expirationInterval,
                RemovedCallback = OnRemoved
            });
        }

        public bool TryGet(string key, out T value)
        {
            value = _cache.Get(key) as T;
            return value != null;
        }

        public void Remove(string key)
        {
            _cache.Remove(key);
        }

        private void OnRemoved(CacheEntryRemovedArguments arguments)
        {
            if (_disposeOnExpiration && arguments.RemovedReason != CacheEntryRemovedReason.Removed)
            {
                (arguments.CacheItem.Value as IDisposable)?.Dispose();
            }
        }
    }
}
