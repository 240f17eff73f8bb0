/*
 * Builds playback managers and their scrubber view models from the shared bookmark, clip,
 * dispatcher, preference and scheduler services given at construction. Managers requested by
 * string key are cached, so every later Get with that key returns the same instance until
 * UnRegister drops it. Managers requested for a single cell are never cached, and each call
 * creates a new one.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public class PlaybackManagerFactory : IPlaybackManagerFactory
    {
        /// <summary>
        /// Cache of keyed managers, one per key, filled only by Get(string, PlaybackManagerType)
        /// and emptied only by UnRegister.
        /// </summary>
        private readonly Dictionary<string, ISyncPlaybackManager> _playbackManagerDictionary;
        private readonly IBookmarkManager _bookmarkManager;
        private readonly IClipManager _clipManager;
        private readonly IDispatcher _dispatcher;
        private readonly IUserPreferencesProvider _userPreferencesProvider;
        private readonly ISchedulerFactory _schedulerFactory;

        public PlaybackManagerFactory(IBookmarkManager bookmarkManager,IClipManager clipManager, IDispatcher dispatcher,
            IUserPreferencesProvider userPreferencesProvider,ISchedulerFactory schedulerFactory)
        {
            _playbackManagerDictionary = new Dictionary<string, ISyncPlaybackManager>();
            _bookmarkManager = bookmarkManager;
            _clipManager = clipManager;
            _dispatcher = dispatcher;
            _userPreferencesProvider = userPreferencesProvider;
            _schedulerFactory = schedulerFactory;
        }

        public ISyncPlaybackManager Get(string key, PlaybackManagerType type)
        {
            // An existing key returns the cached manager and ignores type: Get("a", SYNC_PLAYBACK)
            // followed by Get("a", RETRIM) returns the same SyncPlaybackManager both times.
            if (!_playbackManagerDictionary.ContainsKey(key))
            {

				ISyncPlaybackManager newPlaybackManager;
                switch (type)
                {
                    case PlaybackManagerType.SYNC_PLAYBACK:
                        // Each new synchronized manager gets its own scrubber view model, built
                        // from the bookmark, clip, dispatcher and preference services.
                        newPlaybackManager = new SyncPlaybackManager(new PlaybackScrubberV2ViewModel(_bookmarkManager, _clipManager, _dispatcher, _userPreferencesProvider, true), _clipManager, _schedulerFactory);
                        break;
                    case PlaybackManagerType.INVESTIGATION:
                        // Investigation and retrim managers both use the older timeline scrubber
                        // view model, which is built only from user preferences.
                        newPlaybackManager = new InvestigationSyncPlaybackManager(new TimelineScrubberOldViewModel(_userPreferencesProvider), _clipManager, _schedulerFactory);
                        break;
                    case PlaybackManagerType.RETRIM:
                        newPlaybackManager = new RetrimSyncPlaybackManager(new TimelineScrubberOldViewModel(_userPreferencesProvider), _clipManager, _schedulerFactory);
                        break;

					default:
                        // An unsupported type throws before anything is cached, so the dictionary
                        // is left unchanged.
                        throw new ArgumentException("PlaybackManagerType not supported.");
                }

                // The manager is given its lookup key before it is stored, so it carries the key
                // it is cached under.
                newPlaybackManager.Key = key;
                _playbackManagerDictionary.Add(key, newPlaybackManager);
            }
            return _playbackManagerDictionary[key];
        }

        public void UnRegister(string key)
        {
            // Unregistering a key that is not cached does nothing.
            if (_playbackManagerDictionary.ContainsKey(key))
            {
                _playbackManagerDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Each call returns a new manager for the given cell, and only SYNC_PLAYBACK is accepted.
        /// </summary>
        public IPlaybackManager Get(ICanDoPlayback cell, PlaybackManagerType type)
        {
            switch (type)
            {
                case PlaybackManagerType.SYNC_PLAYBACK:
                    return new SingleCellPlaybackManager(cell, new PlaybackScrubberV2ViewModel(_bookmarkManager, _clipManager, _dispatcher, _userPreferencesProvider,true), _schedulerFactory);

                default:
                    throw new ArgumentException("PlaybackManagerType not supported.", nameof(type));
            }
        }
    }
}
