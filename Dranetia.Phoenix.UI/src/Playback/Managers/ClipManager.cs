using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Class for retrieving playback clips.
    /// </summary>
    public class ClipManager : SeManagerBase, IClipManager
    {
        #region Constants
        /// <summary>
        /// how far before or after the current time to search
        /// when getting previous or next clips
        /// </summary>
        private static readonly TimeSpan CLIP_START_BUFFER = TimeSpan.FromHours(24);

        /// <summary>
        /// All the clips in the cache older than this time
        /// will be cleared every 10 minutes
        /// </summary>
        private static TimeSpan CACHE_PRUNE_TIME = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Hard-coded DataStorageID for edge devices.
        /// </summary>
        /// <remarks>
        /// This is a hack for recording edge clips that are changing over to fileless exports.
        /// THIS MUST BE REMOVED WHEN CLIPS ARE COMPLETELY MIGRATED TO FILELESS EXPORTS.
        /// </remarks>
        /// <remarks>
        /// If this value ever changes then we will have duplicate clip sets in our cache.
        /// This should be okay, but it will consume some space and cause the edge devices to
        /// be hit twice for clips each time we log in after changing this ID.
        /// </remarks>
        private static readonly string HACK_EDGE_STORAGEID = "edge";

        private static readonly string NULL_CACHE_KEY = "null";
        #endregion

        #region Private Variables
        /// <summary>
        /// The cache of clip models. A clip cache is created for each data source
        /// </summary>
        private readonly ConcurrentDictionary<string, ClipCache> _clipCaches = new ConcurrentDictionary<string, ClipCache>();

        private readonly ISecurityManager _securityManager;

        /// <summary>
        /// this is the timer that starts when a user logs in and controls when the 
        /// caches prune old clips
        /// </summary>
        private readonly System.Timers.Timer _cachePruneTimer;
        #endregion

        /// <summary>
        /// Construction Mechanism
        /// </summary>
        /// <param name="securityManager"></param>
        public ClipManager(ISecurityManager securityManager)
            : base(securityManager, null)
        {
            _securityManager = securityManager;

            // The timer is created stopped and only runs between login and logoff, so no pruning
            // happens while nobody is logged in.
            _cachePruneTimer = new System.Timers.Timer(CACHE_PRUNE_TIME.TotalMilliseconds);
            _cachePruneTimer.Enabled = false;
            _cachePruneTimer.Elapsed += CachePruneTimer_Elapsed;

            Messenger.Register<DeviceOnlineMessage>(this, DeviceOnlineMessageReceived);
            Messenger.Register<DeviceOfflineMessage>(this, DeviceOfflineMessageReceived);
        }

        /// <summary>
        /// Gets the clip caches.
        /// </summary>
        public IDictionary<string, ClipCache> ClipCaches => _clipCaches;

        /// <summary>
        /// On user login
        /// </summary>
        /// <param name="msg"></param>
        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);
            // Caches are cleared at login so clips seen by one user are never served to the next.
            _clipCaches.Clear();
            _cachePruneTimer.Start();
        }

        /// <summary>
        /// On user logout
        /// </summary>
        /// <param name="msg"></param>
        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            // The timer is stopped before the caches are cleared so a prune tick does not walk
            // caches that are being emptied.
            _cachePruneTimer.Stop();
            _clipCaches.Clear();
            base.OnUserLoggedOff(msg);
        }

        /// <summary>
        /// Gets clips that start between startTime and endTime from a data source,
        /// using a cache when possible
        /// Times are inclusive
        /// </summary>
        public async Task<IList<IClipModel>> GetClipsAsync(ISerDataSource dataSource,
            DateTime? startTimeUtc, DateTime? endTimeUtc,
            MediaType? mediaType = MediaType.VIDEO | MediaType.AUDIO,
            bool edge = false,
            bool isExport = false)
        {
            var clipModels = new List<IClipModel>();
            IList<IClipModel> audioClipModels = new List<IClipModel>();
            CacheRequestResult cacheResult = null;
            // A null media type counts as wanting audio; audio is skipped only when the type is
            // exactly VIDEO.
            var getAudio = mediaType == null || mediaType != MediaType.VIDEO;

            // A missing start means from the earliest time and a missing end means now; an end in
            // the future is then clamped to now, so the cache never records a range that reaches
            // past the present.
            DateTimeRange range = new DateTimeRange(startTimeUtc != null ? startTimeUtc.Value : DateTime.MinValue, endTimeUtc != null ? endTimeUtc.Value : DateTime.UtcNow);
            if (range.End > DateTime.UtcNow)
            {
                range = new DateTimeRange(range.Start, DateTime.UtcNow);
            }

            DateTimeRange queryRange = range;
            // Edge requests are keyed under a separate storage ID, so edge and non-edge clips of
            // one source live in separate caches.
            string dataStorageID = edge ? HACK_EDGE_STORAGEID : null;

            if (dataSource == null)
            {
                // This check comes after the range is built but before any use of dataSource, so a
                // null source returns null rather than an empty list.
                return null;
            }

            Log.Debug($"\"{dataSource.Name}\": {queryRange}");
            if (getAudio && dataSource.AudioDataSource != null)
            {
                // The audio source is queried with MediaType.AUDIO, so that call never recurses
                // into another audio source, and isExport is not passed, so audio is read through
                // the cache even for an export.
                audioClipModels = await GetClipsAsync(
                    dataSource.AudioDataSource,
                    range.Start,
                    range.End,
                    MediaType.AUDIO,
                    edge);
                Log.Debug($"retrieved {audioClipModels.Count} audio clips from associated data source {dataSource.AudioDataSource.ID}");
            }

            // if this is an export, ignore all the caching stuff
            if (isExport)
            {
                // Exports go straight to the server and are never cached, because needToCache is
                // left false.
                clipModels = (await GetClipsFromServerAsync(dataSource, queryRange, dataStorageID, edge)).ToList();

                if (getAudio)
                {
                    clipModels.AddRange(audioClipModels);
                }

                return clipModels;
            }

            // check the cache for overlaps
            ClipCache clipCache;
            if(_clipCaches.TryGetValue(GetCacheKey(dataSource, dataStorageID), out clipCache))
            {
                cacheResult = clipCache.TryGetClips(queryRange);

                // it's a complete cache hit, we can return early
                if (cacheResult.Status == CacheHitStatus.Hit)
                {
                    if (!getAudio)
                    {
                        return cacheResult.Clips;
                    }
                    else
                    {
                        var models = cacheResult.Clips.Concat(audioClipModels).ToList();
                        return models;
                    }
                }

                // it's a partial cache hit, we need to send a
                // request for the clips that are not in the cache
                else if(cacheResult.Status == CacheHitStatus.PartialHit)
                {
                    // request from a minute before the end of the cached range
                    queryRange = new DateTimeRange(cacheResult.Range.End.AddMinutes(-1), queryRange.End);
                }
            }

            // On a partial hit only the uncovered tail is fetched and cached, starting one minute
            // before the end of the cached range; on a miss the whole range is fetched. Either way
            // the result is stored in the cache for this source and storage key.
            clipModels = (await GetClipsFromServerAsync(dataSource, queryRange, dataStorageID, edge, true)).ToList();

            if(cacheResult != null && cacheResult.Status == CacheHitStatus.PartialHit)
            {
                // we're only caching and returning clips in the original query range

                // before we add the new clips to the pile, try to grab the requested clips from the cache again,
                // since they probably have been updated
                CacheRequestResult updatedCacheResult = clipCache.TryGetClips(range);
                if (updatedCacheResult.Status == CacheHitStatus.Hit)
                {
                    if (getAudio && audioClipModels.Count > 0)
                    {
                        var models = updatedCacheResult.Clips.ToList();
                        models.AddRange(audioClipModels);
                        return models;
                    }
                    return updatedCacheResult.Clips;
                }
                else
                {
                    Log.Debug($"\"{dataSource.Name}\": Failed to update partial cache hit {cacheResult} with range {queryRange}");
                    Log.Debug($"\"{dataSource.Name}\": returning {cacheResult.Clips.Count} cached clips plus {clipModels.Count} new clips");

                    // we weren't able to get the results from the cache again, so don't filter the underlying ranges
                    // and we'll just return all the results
                    clipModels.AddRange(cacheResult.Clips);
                }
            }

            if (getAudio)
            {
                clipModels.AddRange(audioClipModels);
            }

            return clipModels;
        }

        private async Task<IList<IClipModel>> GetClipsFromServerAsync(ISerDataSource dataSource, DateTimeRange queryRange, string dataStorageID, bool edge, bool needToCache = false)
        {
            var clipModels = new List<IClipModel>();
            try
            {
                var clips = await dataSource.GetClipsAsync(ClipType.FULL, queryRange.Start, queryRange.End, null, edge);

                foreach (var c in clips)
                {
                    if (dataSource.DataSourceType == DataSourceType.AUDIO)
                    {
                        clipModels.Add(new AudioClipModel(c, dataSource));
                    }
                    else
                    {
                        clipModels.Add(new VideoClipModel(c, dataSource));
                    }
                }

                if (needToCache)
                {
                    // The cached range is the requested range, not the span of the clips returned,
                    // so an empty result is still recorded as covered.
                    CacheClips(dataSource, queryRange.Start, queryRange.End, clipModels, dataStorageID);
                }
            }
            catch (Exception e)
            {
                // A server failure is logged and an empty list is returned; nothing is cached in
                // that case because caching follows the fetch in the same block.
                Log.DebugException(e);
            }

            return clipModels;
        }

        /// <summary>
        /// Returns the clip right before a time (not inclusive),
        /// or null if there is none
        /// will only search up to CLIP_START_BUFFER time before forr the clip
        /// </summary>
        public async Task<IClipModel> GetPreviousClipAsync(ISerDataSource dataSource,
            DateTime currentTime,
            ClipType clipType = ClipType.FULL,
            bool edge = false,
            StorageSource? storageFilter = null)
        {
            if (dataSource == null)
            {
                return null;
            }

            string dataStorageId = edge ? HACK_EDGE_STORAGEID : null;
            Func<IClipModel, bool> predicate = GetNextPreviousPredicate(storageFilter);

            // check the cache first
            ClipCache cache;
            if(_clipCaches.TryGetValue(GetCacheKey(dataSource, dataStorageId), out cache))
            {
                IClipModel cachedClip;
                if(cache.TryGetPreviousClip(currentTime, predicate, out cachedClip))
                {
                    Log.Debug($"Retrieved cached clip {cachedClip}");
                    return cachedClip;
                }
            }
            
            try
            {
                var clips = await GetNextPreviousClipBuffer(dataSource, currentTime, clipType, edge, dataStorageId, true);

                // it's important to put the predicate last
                var last = clips.Where(clip => clip.StartTime < currentTime).OrderByDescending(clip => clip.StartTime).FirstOrDefault(clip => predicate?.Invoke(clip) ?? true); 

                return last;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return null;
        }

        /// <summary>
        /// Returns the clip right after a time (not inclusive),
        /// or null if there is none
        /// will only search up to CLIP_START_BUFFER time after for the clip
        /// </summary>
        public async Task<IClipModel> GetNextClipAsync(ISerDataSource dataSource, 
            DateTime currentTime,
            ClipType clipType = ClipType.FULL,
            bool edge = false,
            StorageSource? storageFilter = null)
        {
            if (dataSource == null)
            {
                return null;
            }

            string dataStorageId = edge ? HACK_EDGE_STORAGEID : null;
            Func<IClipModel, bool> predicate = GetNextPreviousPredicate(storageFilter);

            // check the cache first
            ClipCache cache;
            if (_clipCaches.TryGetValue(GetCacheKey(dataSource, dataStorageId), out cache))
            {
                IClipModel cachedClip;
                if (cache.TryGetNextClip(currentTime, predicate, out cachedClip))
                {
                    Log.Debug($"Retrieved cached clip {cachedClip}");
                    return cachedClip;
                }
            }

            try
            {
                var clips = await GetNextPreviousClipBuffer(dataSource, currentTime, clipType, edge, dataStorageId, false);

                // it's important to put the predicate last
                var next = clips.Where(clip => clip.StartTime > currentTime).OrderBy(clip => clip.StartTime).FirstOrDefault(clip => predicate?.Invoke(clip) ?? true);

                return next;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return null;
        }

        private async Task<List<IClipModel>> GetNextPreviousClipBuffer(ISerDataSource dataSource,
            DateTime currentTime,
            ClipType clipType,
            bool edge, 
            string dataStorageId,
            bool sortDesc)
        {
            // Example: with a 24 hour buffer and currentTime 12:00 on day 2, a previous search
            // asks for 12:00 day 1 to 12:00 day 2, and a next search asks for 12:00 day 2 to 12:00
            // day 3.
            Range<DateTime> requestRange = sortDesc ?
                new Range<DateTime>(currentTime.Subtract(CLIP_START_BUFFER), currentTime) :
                new Range<DateTime>(currentTime, currentTime.Add(CLIP_START_BUFFER));

            var optionalParameters = !sortDesc ? new Dictionary<string, string> { { "sort", "start_time-asc" } } : new Dictionary<string, string> { { "sort", "start_time-desc" } };

            var clips = (await dataSource.GetClipsAsync(
                clipType,
                requestRange.From,
                requestRange.To,
                optionalParameters,
                edge)).Select(c => dataSource.DataSourceType == DataSourceType.AUDIO ? (IClipModel)new AudioClipModel(c, dataSource) : new VideoClipModel(c, dataSource)).ToList<IClipModel>();

            // The buffer window, up to the present, is cached as covered, even when the server
            // returns only part of it because of the sort or a limit.
            var now = DateTime.UtcNow;
            if (requestRange.From < now)
            {
                CacheClips(dataSource, requestRange.From, requestRange.To > now ? now : requestRange.To, clips, dataStorageId);
            }

            return clips;
        }

        /// <summary>
        /// A null filter is treated as ANY, which only rejects null clips.
        /// </summary>
        private Func<IClipModel, bool> GetNextPreviousPredicate(StorageSource? storageFilter)
        {
            switch (storageFilter ?? StorageSource.ANY)
            {
                case StorageSource.LOCAL:
                    return ClipIsDownloaded;

                case StorageSource.REMOTE:
                    return ClipIsNotDownloaded;
            }
            return DefaultPredicate;
        }

        private void CacheClips(ISerDataSource dataSource, DateTime startTime, DateTime endTime, List<IClipModel> clipModels, string dataStorageID)
        {
            string cacheKey = GetCacheKey(dataSource, dataStorageID);
            // Sources without an ID share the null key; skipping them keeps unrelated sources from
            // being merged into one cache.
            if (cacheKey == NULL_CACHE_KEY)
            {
                Log.Debug("Null cache key");
                return;
            }

            // GetOrAdd keeps one cache per key even when concurrent requests store clips at the
            // same time.
            var clipCache = _clipCaches.GetOrAdd(cacheKey, key => new ClipCache(dataSource));
            clipCache.CacheClips(startTime, endTime, clipModels);
        }

        /// <summary>
        /// loop through all the caches and prune the old stuff every so often
        /// </summary>
        private void CachePruneTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Example: at 10:30 UTC the prune time is 10:20, so clips older than ten minutes are
            // pruned on each tick of the ten-minute timer.
            DateTime pruneTime = DateTime.UtcNow.Add(-CACHE_PRUNE_TIME);

            // The values are copied to a list first, so the timer thread walks a snapshot while
            // requests add caches concurrently.
            var caches = _clipCaches.Values.ToList();
            Log.Debug($"Pruning {caches.Count} caches with prune time = {pruneTime.ToLocalTime()}");
            foreach(var cache in caches)
            {
                cache.PruneCache(pruneTime);
            }
        }

        /// <summary>
        /// Key form: the source ID alone without a storage ID, otherwise "ID:storage". Example:
        /// source "42" with edge becomes "42:edge".
        /// </summary>
        private static string GetCacheKey(ISerDataSource dataSource, string dataStorageID)
        {
            if (dataSource == null || dataSource.ID == null)
            {
                return NULL_CACHE_KEY;
            }
            else if (string.IsNullOrEmpty(dataStorageID))
            {
                return dataSource.ID;
            }

            return $"{dataSource.ID}:{dataStorageID}";
        }

        public async Task ClearClipCache(string dataSourceID)
        {
            if (string.IsNullOrEmpty(dataSourceID))
            {
                Log.Debug("Null ID");
                return;
            }

            var dataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(dataSourceID, false);
            if (dataSource == null)
            {
                Log.Debug("No data source found for id " + dataSourceID);
                return;
            }

            ClipCache cache;
            // The plain source cache is pruned first, then the cache for each data storage the
            // source reports; a failure listing storages leaves the plain cache already pruned.
            if (_clipCaches.TryGetValue(GetCacheKey(dataSource, null), out cache))
            {
                // Pruning at the current time empties the cache of older clips rather than
                // removing the cache entry.
                cache.PruneCache(DateTime.UtcNow);
            }

            try
            {
                var dataStorages = await dataSource.GetAllDataStoragesAsync(false);
                foreach (var dataStore in dataStorages)
                {
                    if (_clipCaches.TryGetValue(GetCacheKey(dataSource, dataStore.ID), out cache))
                    {
                        cache.PruneCache(DateTime.UtcNow);
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        public async Task<IClipModel> GetAnyClipAsync(ISerDataSource dataSource, StorageSource storageFilter)
        {
            IClipModel clip = null;

            try
            {
                ClipCache cache;
                // Only the non-edge cache is searched, and the fallback below also asks for
                // non-edge clips.
                if (_clipCaches.TryGetValue(GetCacheKey(dataSource, null), out cache))
                {
                    Func<IClipModel, bool> predicate = DefaultPredicate;
                    if (storageFilter == StorageSource.LOCAL)
                    {
                        predicate = ClipIsDownloaded;
                    }
                    else if (storageFilter == StorageSource.REMOTE)
                    {
                        predicate = ClipIsNotDownloaded;
                    }

                    clip = cache.FindAnyClip(predicate);
                }

                if (clip == null)
                {
                    // The fallback looks back up to the buffer from now for the newest clip that
                    // passes the filter.
                    clip = await GetPreviousClipAsync(dataSource, DateTime.UtcNow, ClipType.FULL, false, storageFilter);
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return clip;
        }

        private bool ClipIsDownloaded(IClipModel clip)
        {
            if (clip == null)
            {
                return false;
            }

            // A clip counts as downloaded when it has a source storage that differs from the
            // storage holding it; ClipIsNotDownloaded is the exact opposite for non-null clips,
            // apart from a whitespace-only source ID, which fails both.
            return (!string.IsNullOrWhiteSpace(clip.SerClip.SourceDataStorageID) && !string.Equals(clip.SerClip.DataStorageID, clip.SerClip.SourceDataStorageID));
        }

        private bool ClipIsNotDownloaded(IClipModel clip)
        {
            if (clip == null)
            {
                return false;
            }

            return (string.IsNullOrEmpty(clip.SerClip.SourceDataStorageID) || string.Equals(clip.SerClip.DataStorageID, clip.SerClip.SourceDataStorageID));
        }

        private bool DefaultPredicate(IClipModel clip)
        {
            return clip != null;
        }

        /// <summary>
        /// The async void handler must catch everything itself, because an exception escaping it
        /// could not be observed by the messenger.
        /// </summary>
        private async void DeviceOnlineMessageReceived(DeviceOnlineMessage msg)
        {
            try
            {
                var device = await msg.SerEvent.GetSourceDeviceAsync();
                if (device != null && device.DeviceType == DeviceType.EDGE)
                {
                    // Any edge device coming online or going offline can change what clips exist,
                    // so every cache is pruned, not only those of that device.
                    ClearAllClipCaches();
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private async void DeviceOfflineMessageReceived(DeviceOfflineMessage msg)
        {
            try
            {
                var device = await msg.SerEvent.GetSourceDeviceAsync();
                if (device != null && device.DeviceType == DeviceType.EDGE)
                {
                    ClearAllClipCaches();
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private void ClearAllClipCaches()
        {
            var cacheList = _clipCaches.Values.ToList();
            foreach (var cache in cacheList)
            {
                cache.PruneCache(DateTime.UtcNow);
            }
        }
    }
}
