/*
 * Tracks which data sources are on screen by counting the playback streams attached to each, in a
 * concurrent dictionary of concurrent sets keyed by OnScreenDataSource. StreamingStateChanged adds
 * or removes a stream. SetDataSourceStreaming then pushes the streaming flag to registered UI
 * elements, fires the added or removed observable when the count crosses zero, and sends a
 * DataSourceIsStreamingMessage. ScheduleStreamCleanup runs CleanupStreams through a ten-second
 * delayer to drop streams whose data source changed or that stopped streaming, and logoff clears
 * all tracking.
 */
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Dranetia.Phoenix.Common.Model;
using System.Linq;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class OnScreenDataSourceManager : SeManagerBase, IOnScreenDataSourceManager, IOnscreenDataSourceContainer
    {
        /// <summary>
        /// Holds the UI elements registered per data source ID and applies model changes to them;
        /// it is built with the dispatcher.
        /// </summary>
        private readonly DataSourceModelUpdateHelper _autoUpdates;
        private readonly IActionDelayer _streamCleanupDelayer;

        public OnScreenDataSourceManager(ISecurityManager securityManager, IMessenger messenger, IDispatcher dispatcher, ISchedulerFactory schedulerFactory)
            : base(securityManager, messenger)
        {
            _autoUpdates = new DataSourceModelUpdateHelper(dispatcher);
            // Cleanup runs through this delayer with a ten-second delay; Clear calls Stop on it.
            _streamCleanupDelayer = schedulerFactory.GetActionDelayer(TimeSpan.FromSeconds(10), true, true);
        }

        /// <summary>
        /// These emit a data source when its stream count goes from zero to above zero, or back to
        /// zero; as Rx subjects, they do not replay earlier events to late subscribers.
        /// </summary>
        public IObservable<OnScreenDataSource> DataSourcesAddedToScreen => _dataSourceAdded;
        public IObservable<OnScreenDataSource> DataSourcesRemovedFromScreen => _dataSourceRemoved;

        /// <summary>
        /// GetStreamCount looks up entries with a new OnScreenDataSource built from the ID alone,
        /// so key equality must depend on the data source ID for those lookups to hit.
        /// </summary>
        private readonly ConcurrentDictionary<OnScreenDataSource, ConcurrentHashSet<ICanDoPlayback>> _dataSourceStreams =
            new ConcurrentDictionary<OnScreenDataSource, ConcurrentHashSet<ICanDoPlayback>>();

        private readonly Subject<OnScreenDataSource> _dataSourceAdded = new Subject<OnScreenDataSource>();
        private readonly Subject<OnScreenDataSource> _dataSourceRemoved = new Subject<OnScreenDataSource>();

        public void RegisterForUpdates(IDataSourceFrameworkElement source)
        {
            _autoUpdates.RegisterForUpdates(source);
        }

        public void UnregisterForUpdates(IDataSourceFrameworkElement source, string dataSourceID = null)
        {
            _autoUpdates.UnregisterForUpdates(source, dataSourceID);
        }

        public void StreamingStateChanged(OnScreenDataSource onScreenDataSource, ICanDoPlayback stream, bool isStreaming)
        {
            // Calls for a source without an ID are ignored, so they produce no count change, event
            // or message.
            if (onScreenDataSource.DataSourceID.IsNullOrEmpty())
            {
                return;
            }

            OnScreenDataSource id = onScreenDataSource;

            if (isStreaming)
            {
                // GetOrAdd creates the set on the first stream, and the count taken before TryAdd
                // lets SetDataSourceStreaming detect a zero-to-one change. Adding a stream already
                // in the set leaves the count unchanged, so no added event fires, but the flag and
                // message still go out.
                ConcurrentHashSet<ICanDoPlayback> streamPlaybacks =
                    _dataSourceStreams.GetOrAdd(id, k => new ConcurrentHashSet<ICanDoPlayback>());
                int previousStreamCount = streamPlaybacks.Count;
                streamPlaybacks.TryAdd(stream);
                SetDataSourceStreaming(onScreenDataSource, streamPlaybacks.Count, previousStreamCount);
            }
            else if (_dataSourceStreams.TryGetValue(id, out var streamPlaybacks))
            {
                int previousStreamCount = streamPlaybacks.Count;
                streamPlaybacks.TryRemove(stream);
                // An emptied set is taken out of the dictionary so lookups and
                // GetOnScreenDataSources no longer see the source; the local set still reports
                // zero for the call below.
                if (streamPlaybacks.Count <= 0)
                {
                    _dataSourceStreams.TryRemove(id, out var l);
                }
                SetDataSourceStreaming(onScreenDataSource, streamPlaybacks.Count, previousStreamCount);
            }
            else
            {
                // Removing a stream from an untracked source still pushes not-streaming to the UI
                // and sends the message, but fires no observable because both counts are zero.
                SetDataSourceStreaming(onScreenDataSource, 0, 0);
            }
        }

        private void SetDataSourceStreaming(OnScreenDataSource onScreenDataSource, int streamCount, int previousStreamCount)
        {
            string dataSourceID = onScreenDataSource.DataSourceID;
            bool isStreaming = streamCount > 0;
            // Each registered element for this ID gets IsStreaming set on its model, true while at
            // least one stream remains.
            _autoUpdates.DoUpdates(dataSourceID, s => s.DataSourceModel.IsStreaming = isStreaming);

            // Counts from 0 to 1 fire DataSourcesAddedToScreen, 1 to 0 fires
            // DataSourcesRemovedFromScreen, and 2 to 1 or 1 to 2 fires neither.
            if (streamCount < previousStreamCount) // A stream was removed
            {
                if (streamCount <= 0) // No more streams on screen, send all other components an event
                    _dataSourceRemoved.OnNext(onScreenDataSource);
            }
            else if (streamCount > previousStreamCount && previousStreamCount <= 0) // A stream was added and it is the only one - send event to all
            {
                _dataSourceAdded.OnNext(onScreenDataSource);
            }

            // Sent with the data source ID as token, so only recipients registered with that token
            // receive it.
            Messenger.Send(new DataSourceIsStreamingMessage(onScreenDataSource, isStreaming), dataSourceID);
        }

        public bool IsDataSourceOnScreen(string dataSourceID)
        {
            return GetStreamCount(dataSourceID) > 0;
        }

        /// <summary>
        /// Looks up by a key built from the ID; a missing entry counts as zero streams, so unknown
        /// IDs are never on screen.
        /// </summary>
        public int GetStreamCount(string dataSourceID)
        {
            if (_dataSourceStreams.TryGetValue(new OnScreenDataSource(dataSourceID), out var streamPlaybacks))
            {
                return streamPlaybacks.Count;
            }
            return 0;
        }

        /// <summary>
        /// Lazily enumerates the live dictionary and skips empty sets; ConcurrentDictionary
        /// enumeration does not throw on concurrent changes.
        /// </summary>
        public IEnumerable<OnScreenDataSource> GetOnScreenDataSources()
        {
            foreach (var kvp in _dataSourceStreams)
            {
                if (kvp.Value.Count > 0)
                    yield return kvp.Key;
            }
        }

        /// <summary>
        /// Drops all tracking without firing removed events or updating UI elements, and stops the
        /// cleanup delayer.
        /// </summary>
        public void Clear()
        {
            _dataSourceStreams.Clear();
            _streamCleanupDelayer.Stop();
        }

        /// <summary>
        /// The base logoff handling runs first, then all stream tracking is cleared.
        /// </summary>
        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);

            Clear();
        }

        /// <summary>
        /// Sent without a token, so every recipient registered for QueryStreamsMessage receives it.
        /// </summary>
        public void QueryAllStreams()
        {
            Messenger.Send(new QueryStreamsMessage());
        }

        /// <summary>
        /// Each call hands the cleanup to the delayer rather than running it at once.
        /// </summary>
        public void ScheduleStreamCleanup()
        {
            _streamCleanupDelayer.Execute(()=> CleanupStreams());
        }

        /// <summary>
        /// Null or empty IDs are skipped; otherwise each registered element for the ID gets
        /// IsOnline set on its model.
        /// </summary>
        public void SetDataSourceState(string dataSourceID, bool isOnline)
        {
            if (!dataSourceID.IsNullOrEmpty())
            {
                _autoUpdates.DoUpdates(dataSourceID, s => s.DataSourceModel.IsOnline = isOnline);
            }

        }

        /// <summary>
        /// Each stream is checked against its key: one whose data source ID differs, or that
        /// reports it is no longer streaming, is removed through StreamingStateChanged so counts,
        /// events and messages stay in step. ConcurrentDictionary allows entries to be removed
        /// while this loop enumerates it.
        /// </summary>
        private void CleanupStreams()
        {
            foreach (var kvp in _dataSourceStreams)
            {
                var onScreenDataSource = kvp.Key;
                foreach (var stream in kvp.Value)
                {
                    if (onScreenDataSource.DataSourceID.IsDifferent(stream.DataSourceID))
                    {
                        StreamingStateChanged(onScreenDataSource, stream, false);
                        Log.Info($"Stream removed because the datasource has changed: Expected DataSourceID={onScreenDataSource.DataSourceID}; Stream's DataSourceID={stream.DataSourceID}");
                    }
                    else if (!stream.GetStreamingState())
                    {
                        StreamingStateChanged(onScreenDataSource, stream, false);
                        Log.Info($"Stream removed because it is no longer streaming: DataSourceID={onScreenDataSource.DataSourceID}");
                    }
                }
            }
        }
    }
}
