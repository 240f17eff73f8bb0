/*
 * Caches downloaded thumbnail snapshots per data source id and runs queued download requests one
 * at a time. AddRequest queues a request and starts ExecuteRequests if no run is active. When
 * queuing, it drops queued requests with the same token, or swaps an unstarted previous request in
 * place. ExecuteRequests drains the queue in order, skips aborted requests, and gives each one a
 * callback that merges its snapshots into the cache and sends a ThumbnailDownloadedMessage keyed
 * by data source id. A one-shot timer, rearmed while the cache is non-empty, drops snapshots not
 * accessed within THUMBNAIL_EXPIRE_TIME; login and logoff abort all requests and empty the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ClipThumbnailManager : SeManagerBase
    {
        public const int THUMBNAIL_WIDTH = 120;
        public const int SNAPSHOTS_PER_REQUEST = 25;
        /// <summary>
        /// Added to the current UTC time in DownloadThumbnailsRequest.DownloadThumbnails to cap how
        /// far a download may reach; with 0 the cap is the current time itself.
        /// </summary>
        public const int CLIP_LIVE_BUFFER_MINUTES = 0;

        /// <summary>
        /// A snapshot whose LastAccessTime is older than now minus this span is removed by the next
        /// cleanup pass.
        /// </summary>
        public static readonly TimeSpan THUMBNAIL_EXPIRE_TIME = TimeSpan.FromMinutes(10);
        public static readonly TimeSpan CLEANUP_INTERVAL = TimeSpan.FromMinutes(2);

        /// <summary>
        /// One-shot timer (AutoReset is false), so a cleanup pass never overlaps the next;
        /// CleanupTimer_Elapsed rearms it through StartCleanupTimer when it finishes.
        /// </summary>
        private readonly Timer _cleanupTimer;
        /// <summary>
        /// Set and cleared under _requestListLock by ExecuteRequests; AddRequest reads it without
        /// the lock, and ExecuteRequests checks it again under the lock, so at most one processing
        /// loop runs.
        /// </summary>
        private bool _requestRunning;
        /// <summary>
        /// The request being downloaded has already been removed from _requests, so ClearRequests
        /// needs this reference to flag it aborted too.
        /// </summary>
        private DownloadThumbnailsRequest _currentRequest;

        /// <summary>
        /// The lists stored here are handed out by GetThumbnailsByDataSource as live instances, and
        /// the callback and cleanup pass later change those same lists in place.
        /// </summary>
        private readonly Dictionary<string, List<SnapshotModel>> _thumbnailsByDataSourceId = new Dictionary<string, List<SnapshotModel>>();
        private readonly List<DownloadThumbnailsRequest> _requests = new List<DownloadThumbnailsRequest>();

        private readonly object _requestListLock = new object();
        private readonly object _thumbnailsByDataSourceIdLock = new object();

        public ClipThumbnailManager(ISecurityManager securityManager) : base(securityManager)
        {
            _cleanupTimer = new Timer(CLEANUP_INTERVAL.TotalMilliseconds);
            _cleanupTimer.AutoReset = false;
            _cleanupTimer.Elapsed += CleanupTimer_Elapsed;
        }

        private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock (_thumbnailsByDataSourceIdLock)
                {
                    if (_thumbnailsByDataSourceId.Count == 0) { return; }

                    int thumbnailsRemoved = 0;
                    int thumbnailsRemain = 0;
                    int datasourcesRemoved = 0;
                    List<string> emptyDatasourceKeys = new List<string>();

                    foreach (KeyValuePair<string, List<SnapshotModel>> kvp in _thumbnailsByDataSourceId)
                    {
                        var thumbnails = kvp.Value;
                        // With the 10-minute expiry, a snapshot last read 11 minutes ago falls
                        // before the cutoff and is removed, while one read 9 minutes ago stays.
                        var lastAccessTimeCutoff = DateTime.UtcNow.AddMinutes(-THUMBNAIL_EXPIRE_TIME.TotalMinutes);
                        // ToList copies the expired items first, because removing from a list
                        // while enumerating it throws.
                        foreach (var thumbnail in thumbnails.Where(s => s.LastAccessTime < lastAccessTimeCutoff).ToList())
                        {
                            thumbnails.Remove(thumbnail);
                            thumbnailsRemoved++;
                        }

                        thumbnailsRemain += thumbnails.Count;
                        if (thumbnails.Count == 0) { emptyDatasourceKeys.Add(kvp.Key); }
                    }

                    // Empty keys are removed only after the loop, since a dictionary cannot be
                    // changed while it is being enumerated.
                    foreach (string key in emptyDatasourceKeys)
                    {
                        _thumbnailsByDataSourceId.Remove(key);
                        datasourcesRemoved++;
                    }

                    Log.Info($"Cleanup Results: ThumbnailsRemoved={thumbnailsRemoved}; ThumbnailRemaining={thumbnailsRemain}; DataSourcesRemoved={datasourcesRemoved}");
                }
            }
            finally
            {
                // Runs in finally so the timer is rearmed even if the pass throws;
                // StartCleanupTimer still skips rearming once the cache is empty.
                StartCleanupTimer();
            }
        }

        /// <summary>
        /// Discards requests and snapshots left from the previous session. The cleanup timer then
        /// starts only if the cache already holds an entry; otherwise GetThumbnailsByDataSource
        /// starts it when it adds the first one.
        /// </summary>
        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);
            ClearRequests();
            ClearAllThumbnails();
            StartCleanupTimer();
        }
        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);
            // The timer is stopped first, so no cleanup pass is armed for the logged-off session.
            _cleanupTimer.Stop();
            ClearRequests();
            ClearAllThumbnails();
        }

        private void StartCleanupTimer()
        {
            // Starts the timer only when there is something to expire and it is not already
            // counting down.
            if (_thumbnailsByDataSourceId.Count > 0 && !_cleanupTimer.Enabled)
            {
                _cleanupTimer.Start();
            }
        }

        private void ClearAllThumbnails()
        {
            lock (_thumbnailsByDataSourceIdLock)
            {
                _thumbnailsByDataSourceId.Clear();
            }
        }
        /// <summary>
        /// Sets Abort on the running request and on every queued one, then empties the queue. The
        /// flag stops a download at its next check, and it makes DownloadThumbnailsRequest_Callback
        /// discard any results that still arrive.
        /// </summary>
        private void ClearRequests()
        {
            lock (_requestListLock)
            {
                if (_currentRequest != null) { _currentRequest.Abort = true; }
                while (_requests.Count > 0)
                {
                    _requests[0].Abort = true;
                    _requests.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Returns the cached list itself, not a copy. An unknown id gets a new empty list, which
        /// is stored and also arms the cleanup timer. The lock is a Monitor lock and can be
        /// re-entered, so the callback and GetThumbnails call this while already holding it.
        /// </summary>
        internal List<SnapshotModel> GetThumbnailsByDataSource(string dataSourceId)
        {
            lock (_thumbnailsByDataSourceIdLock)
            {
                if (_thumbnailsByDataSourceId.ContainsKey(dataSourceId))
                {
                    return _thumbnailsByDataSourceId[dataSourceId];
                }
                else
                {
                    var thumbnailByClipId = new List<SnapshotModel>();
                    _thumbnailsByDataSourceId.Add(dataSourceId, thumbnailByClipId);
                    StartCleanupTimer();

                    return thumbnailByClipId;
                }
            }
        }

        public void AddRequest(DownloadThumbnailsRequest request, DownloadThumbnailsRequest previousRequest = null)
        {
            lock (_requestListLock)
            {
                // Queued requests with an equal token are removed without being flagged, so only
                // the newest request for a token waits in the queue.
                if (request.Token != null)
                {
                    foreach (var r in _requests.Where(r => request.Token.Equals(r.Token)).ToList())
                    {
                        _requests.Remove(r);
                    }
                }

                if (previousRequest != null)
                {
                    // A previous request whose download has begun is left to run and the new one
                    // is appended. An unstarted one is aborted and replaced at its queue position
                    // by ExchangeRequest, or the new one is appended if the old one is not queued.
                    if (previousRequest.DownloadStarted)
                    {
                        _requests.Add(request);
                    }
                    else
                    {
                        ExchangeRequest(previousRequest, request);
                    }
                }
                else
                {
                    _requests.Add(request);
                }
            }

            // AddRequest does not wait for processing. If a loop is already running it picks up
            // the new request, and ExecuteRequests repeats the running check under the lock.
            if (!_requestRunning)
            {
                ExecuteRequests().RunAsync();
            }
        }

        private async Task ExecuteRequests()
        {
            lock (_requestListLock)
            {
                // A second caller that arrives while a loop is active returns at once and leaves
                // the queue to the running loop.
                if (_requestRunning) { return; }

                _requestRunning = true;
            }

            try
            {
                while (_requests.Count > 0)
                {
                    DownloadThumbnailsRequest request;
                    int remaining;
                    lock (_requestListLock)
                    {
                        // Requests are taken from the front, first in first out; remaining is
                        // captured only for the log line.
                        request = _requests[0];
                        _requests.RemoveAt(0);
                        remaining = _requests.Count;
                        _currentRequest = request;
                    }

                    // Requests aborted after being queued are dropped without downloading.
                    if (request.Abort) { continue; }

                    // Awaiting here makes requests download one after another, never in parallel.
                    await request.DownloadThumbnails(DownloadThumbnailsRequest_Callback);
                    Log.Debug($"Request [{request}] processed; Remaining={remaining}");
                }
            }
            finally
            {
                // A request added after the loop's last Count check but before the flag is cleared
                // started no loop of its own, because AddRequest still saw the flag set. Checking
                // the queue again and restarting picks it up.
                bool restart;
                lock (_requestListLock)
                {
                    _requestRunning = false;
                    restart = _requests.Count > 0;
                }
                if (restart)
                {
                    ExecuteRequests().RunAsync();
                }
            }
        }

        private void DownloadThumbnailsRequest_Callback(DownloadThumbnailsRequest sender, List<SnapshotModel> snapshots, string dataSourceId)
        {
            lock (_thumbnailsByDataSourceIdLock)
            {
                // Results from an aborted request, or empty results, change nothing and send no
                // message.
                if (!sender.Abort && snapshots != null && snapshots.Count > 0)
                {
                    List<SnapshotModel> thumbnails = GetThumbnailsByDataSource(dataSourceId);

                    foreach (SnapshotModel snapshot in snapshots)
                    {
                        // Snapshots are matched by timestamp. A known timestamp keeps the cached
                        // instance and only refreshes its access time, while a new one is added.
                        // The message still carries every snapshot received.
                        var exist = thumbnails.FirstOrDefault(c => c.DateTimeOriginal == snapshot.DateTimeOriginal);
                        if (exist != null)
                        {
                            exist.LastAccessTime = DateTime.UtcNow;
                        }
                        else
                        {
                            thumbnails.Add(snapshot);
                        }
                    }

                    var message = new ThumbnailDownloadedMessage { Snapshots = snapshots };
                    // Sent with the data source id as the MvvmLight token, so only recipients
                    // registered with that token receive it.
                    Messenger.Send(message, dataSourceId);
                }
            }
        }

        /// <summary>
        /// Both dates go through ThrowIfNotUtc before use. The method returns a new list, sorted by
        /// time, of cached snapshots whose timestamp lies between the dates inclusive, so callers
        /// can enumerate it without holding the lock. An unknown id adds an empty cache entry.
        /// </summary>
        internal List<SnapshotModel> GetThumbnails(string dataSourceId, DateTime startDate, DateTime endDate)
        {
            startDate.ThrowIfNotUtc();
            endDate.ThrowIfNotUtc();

            lock (_thumbnailsByDataSourceIdLock)
            {
                return GetThumbnailsByDataSource(dataSourceId)
                    .Where(s => s.DateTimeOriginal >= startDate && s.DateTimeOriginal <= endDate)
                    .OrderBy(s => s.DateTimeOriginal)
                    .ToList();
            }
        }

        /// <summary>
        /// Abort is set even when the request is no longer queued, so a request that is already
        /// downloading stops at its next check.
        /// </summary>
        internal void RemoveRequest(DownloadThumbnailsRequest request)
        {
            if (request != null)
            {
                lock (_requestListLock)
                {
                    request.Abort = true;

                    if (_requests.Contains(request))
                    {
                        _requests.Remove(request);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the replacement at the removed request's queue position, so it runs in the same
        /// turn. If requestToRemove is null, nothing is aborted and nothing is queued.
        /// </summary>
        internal void ExchangeRequest(DownloadThumbnailsRequest requestToRemove, DownloadThumbnailsRequest requestToAdd = null)
        {
            if (requestToRemove != null)
            {
                lock (_requestListLock)
                {
                    requestToRemove.Abort = true;

                    int index = _requests.IndexOf(requestToRemove);
                    if (index >= 0)
                    {
                        _requests.RemoveAt(index);
                        _requests.Insert(index, requestToAdd);
                    }
                    else
                    {
                        _requests.Add(requestToAdd);
                    }
                }
            }
        }
    }
}
