/*
 * Caches the clips returned for one data source by the time range each query covered, so that
 * playback can reuse earlier results. CacheClips stores a new result after finding the cached
 * entries that overlap its range, and through UpdateCache it either merges those entries into the
 * new result or replaces them. TryGetClips and the previous or next clip lookups then read those
 * entries. Each entry is indexed twice: by range start in a concurrent dictionary for lookups, and
 * by result time in a sorted list that PruneCache walks oldest first to expire entries. Writes to
 * both indexes happen under _cacheLock, while the lookups read the dictionary without taking it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public class ClipCache
    {
        /// <summary>
        /// Lookup index, keyed by the start of each cached request range; a second result with the
        /// same start replaces the first.
        /// </summary>
        private readonly ConcurrentDictionary<DateTime, ClipRequestResult> _clipResultsByStartTime;
        /// <summary>
        /// Expiration index, ordered by the UTC time each result was stored; PruneCache depends on
        /// this ascending order.
        /// </summary>
        private readonly SortedList<DateTime, ClipRequestResult> _clipResultsByResultTime;
        /// <summary>
        /// Guards changes that must touch both indexes together; the readers in this class do not
        /// take it.
        /// </summary>
        private readonly ReaderWriterLockSlim _cacheLock = new ReaderWriterLockSlim();

        public ClipCache(ISerDataSource dataSource)
        {
            _clipResultsByStartTime = new ConcurrentDictionary<DateTime, ClipRequestResult>();
            _clipResultsByResultTime = new SortedList<DateTime, ClipRequestResult>();
            DataSource = dataSource;
        }

        public ISerDataSource DataSource { get; private set; }

        /// <summary>
        /// Takes whichever cached entry contains range.Start and checks how far it reaches: cached
        /// 10:00–11:00 with a request for 10:30–10:45 gives Hit, and with a request for 10:30–11:30
        /// gives PartialHit covering only 10:30–11:00, so the caller must fetch the rest. A range
        /// whose start no entry contains is a Miss with an empty clip list.
        /// </summary>
        public CacheRequestResult TryGetClips(DateTimeRange range)
        {
            var clips = new List<IClipModel>();

            var result = _clipResultsByStartTime.Values.FirstOrDefault(cached => cached.Request.Range.Contains(range.Start));
            if (result != null)
            {
                if (result.Request.Range.End >= range.End)
                {
                    // Keeps clips that strictly overlap the range, so a clip ending exactly at
                    // range.Start or starting exactly at range.End is left out.
                    clips = result.Clips.Where(clip => clip.StartTime < range.End && clip.EndTime > range.Start).ToList();
                    return new CacheRequestResult(CacheHitStatus.Hit, range, clips);
                }
                else
                {
                    // Narrows the answer to the part the cached entry covers, and returns that
                    // narrowed range to the caller.
                    var cachedRange = new DateTimeRange(range.Start, result.Request.Range.End);
                    clips = result.Clips.Where(clip => clip.StartTime < cachedRange.End && clip.EndTime > cachedRange.Start).ToList();
                    Log.Debug(string.Format("\"{0}\" - partial cache hit from {1} of {2}", this.DataSource.Name, cachedRange, range));
                    return new CacheRequestResult(CacheHitStatus.PartialHit, cachedRange, clips);
                }
            }

            Log.Debug(string.Format("\"{0}\": Cache miss from {1}", this.DataSource.Name, range));
            return new CacheRequestResult(CacheHitStatus.Miss, range, clips);
        }

        /// <summary>
        /// Stamps the clips with the current UTC time as their result time, which later decides
        /// when PruneCache expires them.
        /// </summary>
        public void CacheClips(DateTime startTime, DateTime endTime, List<IClipModel> clips)
        {
            var request = new ClipRequest(DataSource, new DateTimeRange(startTime, endTime));
            var result = new ClipRequestResult(request, DateTime.UtcNow, clips);

            var videoClips = clips.OfType<VideoClipModel>().Count();
            // Every clip that is not a VideoClipModel is counted on the audio side of this log
            // line.
            Log.Debug(string.Format("\"{0}\": {1} video clips + {2} audio clips from {3}", this.DataSource.Name, videoClips, (clips.Count() - videoClips), request.Range));

            // Finds every cached entry that overlaps the new range, including entries lying fully
            // inside it.
            var foundResults = this.FindAllResultsForRange(startTime, endTime);
            if (foundResults.Count == 0)
            {
                this.UpdateCache(result, null);
            }
            else if (foundResults.Count == 1)
            {
                // With exactly one overlap the old entry is removed in both branches, either
                // because it is folded into the merged result or because the new result replaces
                // it.
                var existingResult = foundResults.First();
                if (MergedClipRequestResult.CanMerge(result, existingResult))
                {
                    var mergedResult = new MergedClipRequestResult(result, existingResult);
                    this.UpdateCache(mergedResult, foundResults);
                }
                else
                {
                    this.UpdateCache(result, foundResults);
                }
            }
            else
            {
                // Each overlapping entry is tested for merging against the new result alone, but
                // the merges build up one after another into luckyResult. Overlapping entries that
                // cannot be merged are not passed for removal, so they stay in the cache next to
                // the new one.
                var luckyResult = result;
                var resultsTryingToMerge = new List<ClipRequestResult>();
                foreach (var foundResult in foundResults)
                {
                    if (MergedClipRequestResult.CanMerge(result, foundResult))
                    {
                        luckyResult = new MergedClipRequestResult(luckyResult, foundResult);
                        resultsTryingToMerge.Add(foundResult);
                    }
                }
                this.UpdateCache(luckyResult, resultsTryingToMerge);
            }
        }

        /// <summary>
        /// Looks only inside a cached entry whose range contains currentTime, and returns false
        /// when there is none. From that entry it picks the matching clip that ends before
        /// currentTime and starts latest, so a clip playing across currentTime is never returned.
        /// </summary>
        public bool TryGetPreviousClip(DateTime currentTime, Func<IClipModel, bool> predicate, out IClipModel previousClip)
        {
            previousClip = null;

            var result = this.FindResultForRange(currentTime, currentTime);
            if (result != null)
            {
                previousClip = result.Clips.Where(clip => clip.EndTime < currentTime && predicate(clip)).OrderByDescending(clip => clip.StartTime).FirstOrDefault();
            }

            return (previousClip != null);
        }

        /// <summary>
        /// Mirrors TryGetPreviousClip: it takes the matching clip that starts strictly after
        /// currentTime and starts earliest within the same cached entry.
        /// </summary>
        public bool TryGetNextClip(DateTime currentTime, Func<IClipModel, bool> predicate, out IClipModel nextClip)
        {
            nextClip = null;

            var result = this.FindResultForRange(currentTime, currentTime);
            if (result != null)
            {
                nextClip = result.Clips.Where(clip => clip.StartTime > currentTime && predicate(clip)).OrderBy(clip => clip.StartTime).FirstOrDefault();
            }

            return (nextClip != null);
        }

        /// <summary>
        /// Removes every entry stored before pruneTime. For entries stored at 10:00, 10:05 and
        /// 10:10 and a pruneTime of 10:06, the first two are removed. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void PruneCache(DateTime pruneTime)
        {
            bool shouldPrune = false;

            try
            {
                _cacheLock.EnterUpgradeableReadLock();
                // Checks the oldest entry under the upgradeable read lock first, so the write lock
                // is taken only when something has actually expired.
                if (_clipResultsByResultTime.Count > 0 &&
                    _clipResultsByResultTime.Keys.First() < pruneTime)
                {
                    shouldPrune = true;
                }

                if (shouldPrune)
                {
                    var cachesToPrune = new List<ClipRequestResult>();
                    _cacheLock.EnterWriteLock();
                    // Because the list is sorted by result time, the walk stops at the first entry
                    // that is not expired. Entries are collected first and removed afterwards,
                    // since removing from a SortedList while enumerating it throws.
                    foreach (var clipResult in _clipResultsByResultTime)
                    {
                        if (clipResult.Key >= pruneTime)
                        {
                            break;
                        }
                        cachesToPrune.Add(clipResult.Value);
                    }

                    foreach (var cacheToPrune in cachesToPrune)
                    {
                        ClipRequestResult removeResult;
                        if (!_clipResultsByStartTime.TryRemove(cacheToPrune.Request.Range.Start, out removeResult))
                        {
                            Log.Warn(string.Format("\"{0}\" Unable to prune request {1} by start time", DataSource.Name, cacheToPrune));
                        }

                        if (!_clipResultsByResultTime.Remove(cacheToPrune.ResultTime))
                        {
                            Log.Warn(string.Format("\"{0}\" Unable to prune request {1} by result time", DataSource.Name, cacheToPrune));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                // The write lock is entered only when shouldPrune is set, so it is released only
                // in that case, and before the upgradeable lock that was taken first.
                if (shouldPrune)
                {
                    _cacheLock.ExitWriteLock();
                }

                _cacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Returns a cached entry whose range contains both times, or null; exceptions during the
        /// lookup are logged and yield null.
        /// </summary>
        private ClipRequestResult FindResultForRange(DateTime startTime, DateTime endTime)
        {
            ClipRequestResult result = null;
            try
            {
                result = _clipResultsByStartTime.Values.FirstOrDefault(cached => cached.Request.Range.Contains(startTime) && cached.Request.Range.Contains(endTime));
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            return result;
        }

        /// <summary>
        /// An entry matches when it contains either end of the range or lies entirely inside it,
        /// which covers every way two ranges can overlap.
        /// </summary>
        private IList<ClipRequestResult> FindAllResultsForRange(DateTime startTime, DateTime endTime)
        {
            return _clipResultsByStartTime.Values.Where(
                result =>
                    result.Request.Range.Contains(startTime) || result.Request.Range.Contains(endTime)
                    || (result.Request.Range.Start >= startTime && result.Request.Range.End <= endTime))
                .ToList();
        }

        /// <summary>
        /// Removal runs before the add, because the new or merged result may share its start key
        /// with an entry being removed, and removing afterwards would delete the new entry. Failed
        /// removals are only logged, and the write lock is released in every case.
        /// </summary>
        private void UpdateCache(ClipRequestResult toAddOrUpdate, IList<ClipRequestResult> toRemove)
        {
            try
            {
                _cacheLock.EnterWriteLock();

                if (toRemove != null && toRemove.Count > 0)
                {
                    foreach (var removeMe in toRemove)
                    {
                        ClipRequestResult result;
                        if (!_clipResultsByStartTime.TryRemove(removeMe.Request.Range.Start, out result))
                        {
                            Log.Warn(string.Format("Failed to remove clip request result {0} from cache", removeMe));
                        }
                        if (!_clipResultsByResultTime.Remove(removeMe.ResultTime))
                        {
                            Log.Warn(string.Format("Failed to remove clip request result {0} from expiration queue", removeMe));
                        }
                    }
                }

                if (toAddOrUpdate != null)
                {
                    // An entry already stored under the same start time is overwritten.
                    _clipResultsByStartTime.AddOrUpdate(toAddOrUpdate.Request.Range.Start, toAddOrUpdate,
                        (key, oldValue) => toAddOrUpdate);
                    // Two results stored with the same UTC timestamp collide here, and the newer
                    // one replaces the older one in the expiration list.
                    if (_clipResultsByResultTime.ContainsKey(toAddOrUpdate.ResultTime))
                    {
                        Log.DebugFormat2("Replacing duplicate Result {0} -> {1}", _clipResultsByResultTime[toAddOrUpdate.ResultTime], toAddOrUpdate);
                        _clipResultsByResultTime[toAddOrUpdate.ResultTime] = toAddOrUpdate;
                    }
                    else
                    {
                        _clipResultsByResultTime.Add(toAddOrUpdate.ResultTime, toAddOrUpdate);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            finally
            {
                _cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the first matching clip inside whichever cached entry the dictionary enumeration
        /// reaches first that holds one, with no ordering by time; it returns null when no cached
        /// entry holds a match.
        /// </summary>
        public IClipModel FindAnyClip(Func<IClipModel, bool> predicate)
        {
            var result = _clipResultsByStartTime.Values.FirstOrDefault(cached => cached.Clips.Any(c => predicate(c)));
            if (result == null)
            {
                return null;
            }

            return result.Clips.FirstOrDefault(c => predicate(c));
        }
    }
}
