/*
 * Keeps playback in step across tabs that have multi-tab sync turned on, passing messages over the
 * default MvvmLight messenger. Turning sync on in the SyncPlaybackManager registers handlers,
 * broadcasts a join request and starts a one-second timer. A peer answers with its current play
 * state; if none answers in time, the static LAST_PLAYPARAMETER, which every instance shares, is
 * applied instead. Local play commands go out as change messages, while changes from peers are
 * applied with a flag set so they are not sent back out. SyncCellInfo is a bindable holder for one
 * cell's definition, data and selection state.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.Common.Events;
using NodaTime;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using Timer=System.Timers.Timer;
using Dranetia.Phoenix.UI.Tab.Messages;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    /// <summary>
    /// Message sent is the current playback information of the Tab if the Speed is > 0 (PLAYING).
    /// Message sent is a null play parameter if the Speed is 0 (PAUSED).
    /// </summary>

    public class MultiTabSyncHelper : IDisposable
    {
        /// <summary>
        /// How long a newly joined tab waits for any peer's state before it falls back to
        /// LAST_PLAYPARAMETER.
        /// </summary>
        private static readonly double MULTITABSYNC_JOIN_RESPONSE_TIMEOUT = 1000; //milliseconds
        /// <summary>
        /// Static, so it holds the last state broadcast by any instance in the process, not just
        /// this one; a null value records a pause.
        /// </summary>
        public static PlayParameter LAST_PLAYPARAMETER;
        /// <summary>
        /// True while a peer's change is being applied. Playback commands issued in that window
        /// raise SyncPlaybackCommandExecuted, and without this flag they would be broadcast back to
        /// the peers.
        /// </summary>
        private bool discardPlayChangedEvent = false;

        private readonly SyncPlaybackManager _syncPlaybackManager;
        /// <summary>
        /// One-shot timer (AutoReset false), started by HookUpMultiTabMode and stopped as soon as
        /// any peer change message arrives.
        /// </summary>
        private readonly Timer joinTimeoutTimer = new Timer(MULTITABSYNC_JOIN_RESPONSE_TIMEOUT)
                                                              {AutoReset = false};
        public MultiTabSyncHelper(SyncPlaybackManager syncPlaybackBarManager)
        {
            _syncPlaybackManager = syncPlaybackBarManager;
            _syncPlaybackManager.PropertyChanged += SyncPlaybackManager_PropertyChanged;
            // Elapsed runs on a thread-pool thread, so the catch-up is marshalled onto the UI
            // dispatcher; it is skipped when there is no current Application. The self-sent
            // message has a null Sender, so it gets past the own-sender check in the change
            // handler.
            joinTimeoutTimer.Elapsed += delegate
                                                    {
                                                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            if (LAST_PLAYPARAMETER != null)
                                                            {
                                                                // self transmit to catch up
                                                                MultiTabSyncPlaybackChangeMessageReceived(new MultiTabSyncPlaybackChangeMessage(LAST_PLAYPARAMETER, null));
                                                            }
                                                        }));
                                                    };
        }

        /// <summary>
        /// Only the IsMultiTabSyncModeEnabled property matters here; it switches the messenger
        /// hooks on or off to match the new value.
        /// </summary>
        private void SyncPlaybackManager_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                case "IsMultiTabSyncModeEnabled":
                {
                    if (_syncPlaybackManager.IsMultiTabSyncModeEnabled)
                    {
                        HookUpMultiTabMode();
                    }
                    else
                    {
                        UnhookMultiTabMode();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Calling UnhookMultiTabMode first means repeated calls never leave duplicate
        /// registrations or duplicate event handlers. The join message is sent before this instance
        /// registers for join messages, so it does not receive its own request.
        /// </summary>
        public void HookUpMultiTabMode()
        {
            UnhookMultiTabMode();
            
            // Do not call PlayAll or Pause all - We're being sent the message!  
            // Otherwise we would have a recursive loop caused by our "play" from our own message causing another message etc.
            // Only the actual call from our parent should be causing these messages.

            // Hook up to the messages required for pause play sync
            Messenger.Default.Register<MultiTabSyncPlaybackChangeMessage>(this, MultiTabSyncPlaybackChangeMessageReceived);

            // Say hello - just for now!
            Messenger.Default.Send(new MultiTabSyncPlaybackJoinMessage(_syncPlaybackManager));
            joinTimeoutTimer.Start();

            // Register for our own responses
            Messenger.Default.Register<MultiTabSyncPlaybackJoinMessage>(this, MultiTabSyncPlaybackJoinMessageReceived); 

            // Hook up to the SPBM events for responding to Tabs peers
            _syncPlaybackManager.SyncPlaybackCommandExecuted += SyncPlaybackManager_SyncPlaybackCommandExecuted;
        }

        /// <summary>
        /// Safe to call when nothing is hooked, since removing an absent handler or registration
        /// has no effect.
        /// </summary>
        public void UnhookMultiTabMode()
        {
            // Unhook from the SPBM events for responding to Tabs peers
            _syncPlaybackManager.SyncPlaybackCommandExecuted -= SyncPlaybackManager_SyncPlaybackCommandExecuted;

            // Unregister from the peer messages
            Messenger.Default.Unregister<MultiTabSyncPlaybackChangeMessage>(this, MultiTabSyncPlaybackChangeMessageReceived);
            Messenger.Default.Unregister<MultiTabSyncPlaybackJoinMessage>(this, MultiTabSyncPlaybackJoinMessageReceived);
        }

        /// <summary>
        /// The PropertyChanged handler is removed before the sync flag is cleared, so clearing it
        /// does not run the unhook logic a second time through that handler.
        /// </summary>
        public void Dispose()
        {
            _syncPlaybackManager.PropertyChanged -= SyncPlaybackManager_PropertyChanged;

            UnhookMultiTabMode();

            _syncPlaybackManager.IsMultiTabSyncModeEnabled = false;
        }

        /// <summary>
        /// Broadcasts this tab's new state to its peers. A null PlayParameter (for example a pause)
        /// goes out as null, and the same value is kept in LAST_PLAYPARAMETER for tabs that join
        /// later.
        /// </summary>
        private void SyncPlaybackManager_SyncPlaybackCommandExecuted(object sender, EventArgs<ISerPlaybackState> eventArgs)
        {
            if (!discardPlayChangedEvent && _syncPlaybackManager?.IsMultiTabSyncModeEnabled == true)
            {
                var playParameter = eventArgs.Parameter?.PlayParameter;
                    
                Messenger.Default.Send(new MultiTabSyncPlaybackChangeMessage(playParameter, _syncPlaybackManager));
                    
                LAST_PLAYPARAMETER = playParameter;
            }
        }

        /// <summary>
        /// Applies a peer's state. Its own messages and any message arriving while sync is off are
        /// ignored. Any received change counts as the join reply, so the fallback timer is
        /// cancelled. The discard flag stays set across every await until the finally block.
        /// </summary>
        private async void MultiTabSyncPlaybackChangeMessageReceived(MultiTabSyncPlaybackChangeMessage message)
        {
            var playParameter = message.PlayParameter;

            if (message.Sender==_syncPlaybackManager)
                return;

            if (_syncPlaybackManager?.IsMultiTabSyncModeEnabled != true)
                return;

            joinTimeoutTimer.Stop();

            try
            {
                discardPlayChangedEvent = true;

                if (playParameter == null)
                {
                    // a null play parameter is a peer's pause
                    await _syncPlaybackManager.Pause(false);
                }
                else if (!playParameter.IsLive())
                {
                    // position is relative to end time - SPBM Position is a DateTime
                    _syncPlaybackManager.Position = playParameter.GetCurrentPlaybackTime(SystemClock.Instance).ToDateTimeUtc();
                    // Position is set from the peer's parameter, advanced to the current
                    // system-clock instant, before Play runs, so playback resumes at the peer's
                    // point.
                    await _syncPlaybackManager.Play(playParameter.Speed, false); /* "Play" will be handled as "Tween" if we're already playing */
                }
                else if (_syncPlaybackManager.CurrentVcrMode != VcrMode.Live)
                {
                    // If GoLive leaves the manager outside Live mode, the VCR mode is forced to
                    // Live directly.
                    await _syncPlaybackManager.GoLive(false);
                    if (_syncPlaybackManager.CurrentVcrMode != VcrMode.Live)
                        await _syncPlaybackManager.SetCurrentVcrModeAsync(VcrMode.Live);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and not rethrown; because the method is async
                // void, an unhandled exception would have no caller to receive it.
                Log.WarnException(ex);
            }
            finally
            {
                discardPlayChangedEvent = false;
            }
        }

        /// <summary>
        /// Answers a join request from another tab with this tab's speed and position, stamped with
        /// the current UTC instant. Setting Handled after the reply makes later recipients of the
        /// same join message skip it.
        /// </summary>
        private void MultiTabSyncPlaybackJoinMessageReceived(MultiTabSyncPlaybackJoinMessage message)
        {
            if (message.Sender != _syncPlaybackManager && !message.Handled && _syncPlaybackManager?.IsMultiTabSyncModeEnabled == true)
            {
                var playParameter = new PlayParameter(_syncPlaybackManager.GetPlaybackState().Speed,
                    Instant.FromDateTimeUtc(_syncPlaybackManager.Position),
                    Instant.FromDateTimeUtc(DateTime.UtcNow));

                Messenger.Default.Send(new MultiTabSyncPlaybackChangeMessage(playParameter, _syncPlaybackManager));
                message.Handled = true;
            }
        }
    }

    /// <summary>
    /// Bindable wrapper around one cell in the sync playback selection; its setters are internal,
    /// so only this assembly changes them.
    /// </summary>
    public class SyncCellInfo : SeObservableObject
    {
        private ISerCellDefinition _cellDefinition;
        private ICanDoPlayback _cellData;
        private bool _selected;

        public ISerCellDefinition CellDefinition
        {
            get { return _cellDefinition; }
            internal set
            {
                _cellDefinition = value;
                RaisePropertyChanged(() => CellDefinition);
            }
        }

        public bool IsSelected
        {
            get { return _selected; }
            internal set
            {
                _selected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// IsSelectable is derived from CellData, so its notification is raised here as well.
        /// </summary>
        public ICanDoPlayback CellData
        {
            get { return _cellData; }
            internal set
            {
                _cellData = value;
                RaisePropertyChanged(() => CellData);
                RaisePropertyChanged(() => IsSelectable);
            }
        }

        /// <summary>
        /// Cases: no data gives false. A cleaned-up video cell gives false. A live video cell with
        /// a data source uses its PlaybackPermission, and one without a data source gives true. Any
        /// other non-null data gives true.
        /// </summary>
        public bool IsSelectable
        {
            get
            {
                return (CellData is Dranetia.Phoenix.UI.Cell.VideoCellViewModelBase vm) 
                    ? (!vm.IsCleanedUp) && (vm.DataSource != null ? vm.PlaybackPermission : true)
                    : CellData != null;
            }
        }
    }
}
