using Dranetia.Phoenix.Common.Audio;
using Dranetia.Phoenix.Common.Collections.SimpleScope;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Alerts;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts.Helpers;
using Dranetia.Phoenix.UI.Alerts.Models;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Workspace;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Dranetia.Phoenix.UI.Properties;
using GalaSoft.MvvmLight.Messaging;
using static Dranetia.Phoenix.Shared.Alerts.WebSocketManager;
using Newtonsoft.Json.Linq;
using static Dranetia.Phoenix.Shared.SpillGuardConstants;
using System.Diagnostics;


/** 
 * Our basic model follows:
 * 
    Add events to queue   <<-------<<-----<<----------<<------------<<-----------------------+
        |                            ^        ^                      ^                        ^
        v                            |        |                      |                        |
    If queue is not empty            |        |                      |                        |
        |                            |        |                      |                        |
        v                            ^        ^                      |                        |
   Dequeue one event or              |        |                      |                     Receive web socket
   None, if queue is empty  -----> Wait     No, raise alert/sound   No, add alert/            onMessageReceived
                                 (while)     added event      too many alerts   -->  Yes, does event id 
                                                                      ^                 also exist in current
                                                                      |                 alerts list?
                                                                      |
                                                                      |
                                                             Yes, event A   <--------------------> No, create meta-event B, and 
                                                                                                        add to queue. 
 * 
 * 
 * We let the events accumulate until the thread comes and processes them in order.  This way the 
 * thread always holds the latest and greatest version of an event and therefore also
 * resolves questions about "wait, events came out of order?" and protections against
 * multiple threads accessing / modifying the (alert) UI.
 * 
 * In this case, the "meta-event" is an IAlert instance.
 * 
 */


namespace Dranetia.Phoenix.UI.Alerts
{
    public class AlertsManager : SeManagerBase, IAlertsManager, IWebSocketManagerCallbacks
    {
        /// <summary>
        /// How long, in seconds, the event will be suppressed.
        /// </summary>
        public const int DEFAULT_SUPPRESS_TIME_IN_SECONDS = (int)(long)60 * 60;

        /// <summary>
        /// How long ago, in minutes, to go back for unacknowledged events
        /// </summary>
        public const uint RETROACTIVE_EVENTS_BUFFER_MINUTES = 5;

        /// <summary>
        /// Default value, for the last time, in UTC, that we received a web socket event.
        /// Picked an arbitrarily date in the past, so that "current time" events always appear new
        /// </summary>
        public static readonly DateTime DEFAULT_LAST_WEB_SOCKET_EVENT_RECEIVED = new DateTime( 2013, 1, 1, 0, 0, 0, DateTimeKind.Utc );


        private static readonly int ALERT_PROCESSING_INTERVAL_IN_MS = Settings.Default.AlertProcessingIntervalInMilliseconds;
        public static readonly int MAX_ALERTS = Settings.Default.MaxAlerts;


        private const string EVENT_VIEWER_PLUGIN_NAME = "Event Viewer";

        private static readonly TimeSpan EVENT_LATENCY_WARNING_THRESHOLD = TimeSpan.FromSeconds( 15 );

        private static readonly ReadOnlyCollection<string> WEB_SOCKET_ACK_STATE_FILTER = new ReadOnlyCollection<string>( new List<string>
        {
            "ack_needed" ,
            "auto_acked" ,
            "no_ack_needed",
            "silenced"
        } );
        private static readonly ReadOnlyCollection<string> REMOVE_FROM_LIST_ACK_STATE_FILTER = new ReadOnlyCollection<string>( new List<string>
        {
            "acked" ,
            "auto_acked"
        } );

        private static readonly ReadOnlyCollection<string> NO_ALERT_FOR_SITUATION_TYPE_FILTER = new ReadOnlyCollection<string>( new List<string>
        {
            "system/client_push",
            "system/client_push_ack",
        } );

        private AlertsView _alertsView;
        public event EventHandler<AlertsProcessedEventArgs> AlertsProcessed;

        private readonly ISecurityManager _securityManager;
        private readonly SnoozeManager _snoozeManager;
        private readonly AlarmManager _alarmManager;
        private readonly AlertSoundManager _alertSoundManager;

        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IFileIO _fileIO;
        private readonly ILoginManager _loginManager;
        private readonly LaunchAssociatedVideoHelper _launchAssociatedVideoHelper;

        private bool _allowNewData = true;

        private readonly ConcurrentDictionary<string, WebSocketManager> _webSocketManagers;

        private readonly System.Timers.Timer _eventTimer;
        private readonly ConcurrentDictionary<string, SituationTypeSettingsModel> _situationTypeConfigs
             = new ConcurrentDictionary<string, SituationTypeSettingsModel>();
        private readonly AvailablePluginList _pluginList;

        protected bool _shouldDismissAll;

        /// <summary>
        /// Last time, in UTC, that we received a web socket event.
        /// </summary>
        private DateTime _lastWebSocketEventReceivedTimeStamp = DEFAULT_LAST_WEB_SOCKET_EVENT_RECEIVED;

        public enum EventSource
        {
            WEB_SOCKET,
            QUERY_REQUEST,
        }

        protected Queue<Tuple<ISerEvent, EventSource>> _eventQueue = new Queue<Tuple<ISerEvent, EventSource>>();
        private readonly object _eventQueueLock = new object();
        protected Queue<IAlert> _pendingDismissals = new Queue<IAlert>();

        // All List<T> with binding implementations should derive from ListBase<T>
        public Models.AlertList Alerts { get; } = new Models.AlertList();

        public AlertsManager(
            IGlobalWindowManager globalWindowManager,
            IWorkspaceManager workspaceManager,
            ISecurityManager securityManager,
            ISchedulerFactory schedulerFactory,
            IDispatcher dispatcher,
            IMediaPlayer mediaPlayer,
            IFileIO fileIO,
            ILoginManager loginManager,
            GalaSoft.MvvmLight.Messaging.IMessenger messenger,
            AvailablePluginList pluginList,
            LaunchAssociatedVideoHelper launchAssociatedVideoHelper)
            : base( securityManager, messenger )
        {
            _snoozeManager = new SnoozeManager( this, schedulerFactory, dispatcher );
            _alarmManager = new AlarmManager( this, dispatcher );
            _alertSoundManager = new AlertSoundManager( this, schedulerFactory, mediaPlayer, fileIO, globalWindowManager );
            _fileIO = fileIO;
            _loginManager = loginManager;
            _webSocketManagers = new ConcurrentDictionary<string, WebSocketManager>();
            _securityManager = securityManager;
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _pluginList = pluginList;
            _launchAssociatedVideoHelper = launchAssociatedVideoHelper;

            _eventTimer = new System.Timers.Timer( ALERT_PROCESSING_INTERVAL_IN_MS )
            {
                AutoReset = true // we don't want the interval to run one time, we want it to run over and over
            };
            _eventTimer.Elapsed += ( sender, args ) => ProcessAlerts().RunAsync();

            Messenger.Register<SituationModifiedMessage>(this, async (SituationModifiedMessage msg) => 
            {
                await SituationModifiedMessageReceived(msg);
            });
        }
        public bool IsEventViewerPluginAvailable()
        {
            return (_pluginList?.AvailablePlugins?.FirstOrDefault(x => x.Name.Equals(EVENT_VIEWER_PLUGIN_NAME))) != null;
        }

        public void LaunchEventLog()
        {
            var eventViewerPlugin = _pluginList.AvailablePlugins.FirstOrDefault(x => x.Name.Equals(EVENT_VIEWER_PLUGIN_NAME));
            if (eventViewerPlugin != null)
            {
                _workspaceManager.LoadCellSourceInNextAvailableCell(eventViewerPlugin, LaunchContentSourceTriggerType.BUTTON_CLICK, false);
            }
            else
            {
                _globalWindowManager.ShowEventViewerNotFoundDialog();
            }
        }
    /// <summary>
    /// The branch is chosen by server capability: with bulk support one server call acks
    /// everything, otherwise each ack_needed alert is acked on its own without waiting.
    /// </summary>
    public async Task AcknowledgeAll()
        {
            if( await Repository.Events.CanAcknowledgeAll() )
            {
                var pendingDismissals = new List<IAlert>();

                //handle situations where events list has < default MAX_ALERTS
                //since default AcknowledgeAll only acknowledges up to MAX_ALERTS
                for( int i = 0; i < Alerts.Count; i++ )
                {
                    var alert = Alerts[ i ];

                    if( alert.AckState.Equals( "ack_needed" , StringComparison.OrdinalIgnoreCase ) )
                    {
                        pendingDismissals.Add( alert );
                    }
                }

                //acknowledge all on the server
                await Repository.Events.AcknowledgeAll();

                pendingDismissals.ForEach( _pendingDismissals.Enqueue );
                // Run the pass now so the acked alerts leave the list at once rather than on the
                // next tick; the retroactive query after it then drops any others the server
                // reports as acked.
                await ProcessAlerts(); // simulate removeAll just for the current items

                await GetListOfUnacknowledgedEvents(); //also, remove any alerts that might be acked
            }
            else
            {
                for( int i = 0; i < Alerts.Count; i++ )
                {
                    var alert = Alerts[ i ];

                    if( alert.AckState.Equals( "ack_needed" , StringComparison.OrdinalIgnoreCase ) )
                    {
                        Acknowledge( alert ).RunAsync();
                    }
                }
            }
        }

        public async Task<bool> Acknowledge( IAlert alert )
        {
            // Alerts that need acknowledgement go through Acknowledge and all others through
            // Dismiss; each method throws for the wrong kind.
            if( !alert.NeedsAcknowledgement )
            {
                throw new InvalidOperationException( "This notification must be dismissed, not acknowledged." );
            }

            if( await alert.Acknowledge() )
            {
                // Removal is deferred to the next processing pass so the list changes only inside
                // ProcessAlerts.
                _pendingDismissals.Enqueue( alert );
                return true;
            }
            else
            {
                Log.Warn( "Failed to acknowledge alert." );
            }

            return false;
        }

        public AlertsView AlertsView
        {
            get { return _alertsView; }
            private set
            {
                _alertsView = value;
                NotifyPropertyChanged( "AlertsView" );
            }
        }

        public void Dismiss( IAlert alert )
        {
            if( alert.NeedsAcknowledgement )
            {
                throw new InvalidOperationException( "This notification must be acknowledged, not dismissed." );
            }

            _pendingDismissals.Enqueue( alert );
        }

        public void DismissAll()
        {
            _shouldDismissAll = true;
        }

        public void OnSnoozeWakeup( IAlert alert )
        {
            AlertUpdated( alert , isNew: false , isSnoozeChanged: true , isSuppressedChanged: false );

            UIContext.Send( () =>
            {
                RaiseAlertsProcessed( true );
            } );
        }

        /// <summary>
        /// async void: exceptions outside the try below are not observed by a caller. The snooze is
        /// recorded locally first, so it holds even if the server call fails.
        /// </summary>
        public async void Snooze( IAlert alert , int durationInSeconds )
        {
            _snoozeManager.Snooze( alert , durationInSeconds );

            // Notify the server that this alert is being snoozed...
            EventAlertModel alertModel = alert as EventAlertModel;
            if( alertModel != null && alertModel.SerEvent != null )
            {
                //fetch the UPN here for the current logged in user
                string upn = _securityManager.SerUser?.UPN;

                //NOTE: switched from AddEvent to AddClientEvent2.  
                //AddClientEvent2 is generating additional websocket event (to mobile) whereas AddEvent is not.
                //This was considered intentional where AddClientEvent2 was to match subsequent
                //framework additions for a push_ack mechanism.  However, this was never ported to this codebase
                //whereas this behavior was introduced and is deemed a defect (as it affects things that may
                //rely on "NO_ALERT_FOR_SITUATION_TYPE_FILTER" filtering.)
                //
                // Change deemed as low risk as AddClientEvent2 is just an extension to AddEvent.
                try
                {
                    // The event time is parsed and converted to UTC; a Time that cannot be parsed
                    // throws here, before the server call, and is caught below.
                    var clientSnoozeEvent = new SerClientSnoozeEvent( alertModel.SerEvent.ID , alertModel.SerEvent.Situation_Type , DateTime.Parse( alertModel.SerEvent.Time ).ToUniversalTime() , durationInSeconds , _loginManager.GetWorkstationId(), upn, DateTime.Now);
                    var response = await Repository.Events.AddClientEvent2(alertModel.SerEvent.SystemId, clientSnoozeEvent);
                    Log.DebugFormat( "Sent ClientSnoozeEvent [ eventID: {0} sourceID: {1} ]" , alertModel.SerEvent.ID , alertModel.SourceID );
                }
                catch( Exception e )
                {
                    Log.DebugException( e );
                }
            }

            AlertUpdated( alert , isNew: false , isSnoozeChanged: true , isSuppressedChanged: false );

            UIContext.Send( () =>
            {
                RaiseAlertsProcessed( true );
            } );
        }

        public async Task<bool> Suppress( IAlert alert )
        {
            if( await alert.Suppress() )
            {
                AlertUpdated( alert , isNew: false , isSnoozeChanged: false , isSuppressedChanged: true );

                return true;
            }
            else
            {
                Log.Warn( "Failed to suppress alert." );
            }

            return false;
        }

        public async Task<bool> Unsuppress( IAlert alert )
        {
            if( await alert.Unsuppress() )
            {
                AlertUpdated( alert , isNew: false , isSnoozeChanged: false , isSuppressedChanged: true );

                return true;
            }
            else
            {
                Log.Warn( "Failed to unsuppress alert." );
            }

            return false;
        }

        public Task WebSocketConnectionEstablished( WebSocketManager sender )
        {
            return GetListOfUnacknowledgedEvents();
        }

        public Task WebSocketEventReceived( WebSocketManager sender , ISerEvent serEvent )
        {
            // Temporary Debug Gross Code *************************
            if (Settings.Default.EnableDeviceOnlineOfflineLogging)
            {
                if (string.Equals(serEvent.Situation_Type, "system/device_online") || string.Equals(serEvent.Situation_Type, "system/device_offline"))
                {
                    Log.Debug($"Got an {serEvent.Situation_Type} event for device {serEvent.Source_Device_ID}. [event time: {serEvent.Time}] [allow new data: {_allowNewData}]");
                }
            }
            // end *************************

            if ( _allowNewData )
            {
                // Capture the time that we received the event
                _lastWebSocketEventReceivedTimeStamp = DateTime.UtcNow;

                // Compare the time received to the event timestamp to see if there is any unexpected latency
                try
                {
                    // Events whose Time cannot be parsed throw here, are logged at debug level by
                    // the catch, and are still enqueued below.
                    var latency = _lastWebSocketEventReceivedTimeStamp - DateTime.Parse( serEvent.Time ).ToUniversalTime();
                    if ( latency > EVENT_LATENCY_WARNING_THRESHOLD )
                    {
                        // Suppress the warning if the event is for a snoozed alert that is about to come up.  TTR may intentionally
                        // be sent up to 1 minute before an alert is scheduled to be woken from snooze.  DateTimeOffset should be
                        // used in the future for dealing with DateTime parsing and timezones.

                        if ( !Alerts.TryGetValue( serEvent.ID , out var alert ) || alert == null || !_snoozeManager.Contains( alert ) )
                        {
                            Log.WarnFormat( "Event latency warning: {0} ({1}) arrived {2} late." , serEvent.Situation_Type , serEvent.ID , latency );
                        }
                    }
                }
                catch ( Exception e )
                {
                    Log.DebugException( e );
                }

                EnqueueEvent( serEvent , EventSource.WEB_SOCKET );
            }

            return Task.CompletedTask;
        }

        private void AlertUpdated( IAlert alert, bool isSuppressedChanged, bool isSnoozeChanged, bool isNew )
        {
            _snoozeManager.AlertUpdated( alert );
            _alarmManager.AlertUpdated( alert , isNew );

            _alertSoundManager.AlertUpdated( alert , isSuppressedChanged , isSnoozeChanged ).RunAsync();
        }

        /// <summary>
        /// While the timer runs, new events only wait for its next tick; the first enqueue after a
        /// stop is processed at once so it does not wait a full interval.
        /// </summary>
        private void EnsureEventProcessor()
        {
            if ( _eventTimer.Enabled )
            {
                return;
            }

            // Process any existing events to prevent a delay
            if (_eventQueue.Count > 0)
            {
                ProcessAlerts().RunAsync();
            }

            // Start the timer
            _eventTimer.Start();
        }

        private async Task GetListOfUnacknowledgedEvents()
        {
            try
            {
                // Allow 5 minutes of overlap. Web socket connections may fail to connect, so our current
                // timestamp may be older than now.
                EnqueueEvents( await Repository.Events.GetRetroactiveWebSocketEvents( Settings.Default.MaxAlerts , _lastWebSocketEventReceivedTimeStamp.AddMinutes( -RETROACTIVE_EVENTS_BUFFER_MINUTES ) ) , EventSource.QUERY_REQUEST );
            }
            catch ( Exception e )
            {
                Log.InfoException( "Could not get list of unacknowledged events." , e );
            }
        }

        private async Task LoadAlertConfiguration( SystemModel system )
        {
            // Some systems may send multiple connection notifications, which would previously cause
            // multiple copies of the alert config files to be parsed. Because rules only apply to the
            // system, we can just check to see if any of them exist already.
            if ( !_situationTypeConfigs.Values.Any( sitTypeSetting => sitTypeSetting.SerSituation.SystemId == system.SystemId ) )
            {
                ISerSystem serSystem = _securityManager.Repository.GetSystem( system );

                if ( serSystem != null )
                {
                    // Get the configuration
                    var alertConfig = await AlertConfigurationModel.LoadConfig( serSystem , _fileIO );

                    if ( alertConfig != null )
                    {
                        // Organize the situation types in a dictionary for quick lookups.
                        int sitCount = 0;
                        foreach ( var model in alertConfig.SituationTypes )
                        {
                            try
                            {
                                // Yes the count even hit 14,000.  Seriously, there are a lot of these!  So could be a performance hit.
                                // So consider moving this to a background thread in the future.
                                _situationTypeConfigs.TryAdd( model.Key, model );
                                sitCount++;
                            }
                            catch ( Exception e )
                            {
                                Log.DebugException( e );
                            }
                        }
                        Log.InfoFormat( "Successfully parsed {0} situation type configurations." , sitCount );
                    }
                }
            }
        }

        protected override void OnUserLoggedIn( UserLoginMessage msg )
        {
            base.OnUserLoggedIn( msg );

            _allowNewData = true;
            AlertsView = new AlertsView { ViewMode = AlertsViewMode.WINDOW_FOOTER };
        }

        protected override void OnUserLoggedOff( UserLogoffMessage msg )
        {
            base.OnUserLoggedOff( msg );

            // Set before clearing, so events already queued or in flight are rejected by
            // ProcessEvent instead of repopulating the cleared list.
            _allowNewData = false;

            _eventTimer.Stop();

            lock( _eventQueueLock )
            {
                _eventQueue.Clear();
            }

            Alerts.Clear();
            _snoozeManager.Clear();
            _alarmManager.IsEnabled = false;
            _alertSoundManager.Clear();
            _launchAssociatedVideoHelper.TabWindows.Clear();

            // Resetting the timestamp makes the first retroactive query of the next session reach
            // back to the default date rather than to this session's last event.
            _lastWebSocketEventReceivedTimeStamp = DEFAULT_LAST_WEB_SOCKET_EVENT_RECEIVED;

            foreach (WebSocketManager webSocketManager in _webSocketManagers.Values)
            {
                webSocketManager.Enabled = false;
                webSocketManager.Dispose();
            }
            _webSocketManagers.Clear();
        }

        protected override async Task SystemConnectionsChanged( IList<SystemConnectionChangedMessage> msgs )
        {
            // Alarm tracking is on only while at least one site is connected; this runs before the
            // per-message handling.
            _alarmManager.IsEnabled = Repository.ConnectionStore.GetConnectedSites().Any();

            foreach (var msg in msgs)
            {
                if (msg.ConnectedSystem != null)
                {
                    await LoadAlertConfiguration(msg.ConnectedSystem);
                    AddWebSocket(msg.ConnectedSystem);
                }
                else if (msg.DisconnectedSystem != null)
                {
                    RemoveWebSocket(msg.DisconnectedSystem);
                }
            }

            base.SystemConnectionsChanged( msgs ).RunAsync();
        }

        private void AddWebSocket(SystemModel systemModel)
        {
            if (systemModel == null)
            {
                return;
            }

            // Connect to the web socket
            ISerSystem serSystem = _securityManager.Repository.GetSystem(systemModel);
            if (serSystem == null)
            {
                return;
            }

            string key = GetWebSocketKey(systemModel);
            WebSocketManager webSocketManager = new WebSocketManager(serSystem, new List<IWebSocketManagerCallbacks> { this }, true);
            webSocketManager.Enabled = true;
            // A reconnect to the same address and port replaces the existing manager, and the old
            // one is disposed so two sockets never feed the same system.
            _webSocketManagers.AddOrUpdate(key, webSocketManager, (k, oldValue) =>
            {
                oldValue.Dispose();
                return webSocketManager;
            });
        }

        private void RemoveWebSocket(SystemModel systemModel)
        {
            string key = GetWebSocketKey(systemModel);
            if (_webSocketManagers.TryRemove(key, out var webSocketManager))
            {
                webSocketManager.Enabled = false;
                webSocketManager.Dispose();
            }
        }

        /// <summary>
        /// Returns a key for use as Key on WebSocketManager Dictionary
        /// </summary>
        /// <param name="systemModel"></param>
        /// <returns></returns>
        private string GetWebSocketKey(SystemModel systemModel)
        {
            return string.Format("{0}:{1}", systemModel.Address, systemModel.Port);
        }

        private async Task ProcessAlerts()
        {
            // MajorChange marks a pass already running over Alerts; a timer tick that fires while
            // it is active returns at once and leaves both queues untouched, so nothing queued is
            // lost.
            if ( Alerts.MajorChange.IsActive )
            {
                // Exit to prevent thread-safe collision
                return;
            }

            // Generate a new event queue, getting the old one we will process
            Queue<Tuple<ISerEvent, EventSource>> pendingEvents;
            lock( _eventQueueLock )
            {
                pendingEvents = Interlocked.Exchange( ref _eventQueue , new Queue<Tuple<ISerEvent, EventSource>>() );
            }
            Queue<IAlert> pendingDismissals = Interlocked.Exchange( ref _pendingDismissals , new Queue<IAlert>() );

            // Nothing to do
            if( !_shouldDismissAll && pendingDismissals.Count == 0 && pendingEvents.Count == 0 )
            {
                return;
            }

            int dismissed = 0;
            SimpleScope.Context ctx = Alerts.MajorChange.Begin();
            using( ctx )
            {
                // DismissAll takes precedence: when the flag is set, alerts in pendingDismissals
                // are not removed individually in this pass, only the alerts that need no
                // acknowledgement.
                if( _shouldDismissAll )
                {
                    _shouldDismissAll = false;

                    for( int i = Alerts.Count - 1; i >= 0; i-- ) // iterate backwards to allow removals without messing up the index
                    {
                        IAlert alert = Alerts[ i ];

                        if( alert != null && !alert.NeedsAcknowledgement ) // only dismiss non-acknowledgable alerts
                        {
                            dismissed++;
                            RemoveAlert( alert );
                        }
                    }

                    Trace.WriteLine( $"Dismissed {dismissed} alerts" );
                }
                else if( pendingDismissals.Count > 0 )
                {
                    dismissed = pendingDismissals.Count;
                    pendingDismissals.ForEach( RemoveAlert );
                    Trace.WriteLine( $"Dismissed {pendingDismissals.Count} alerts" );
                }

                // Events run strictly in queue order inside the same MajorChange scope, so a later
                // event for the same ID always overwrites an earlier one and an "acked" event
                // removes what an earlier event added.
                await pendingEvents.ForEachAsync( ProcessEvent );
            }

            // notify that an alert has been processed (necessary for BindingFromActionCommand)
            UIContext.Send( () =>
                RaiseAlertsProcessed()
                );

            // pendingEvents.Count counts every dequeued event, including ones filtered out or
            // rejected for lack of room, so "Added" can be larger than the real growth of Alerts.
            Trace.WriteLine( $"ProcessAlerts: Added {pendingEvents.Count} events, Removed {dismissed} events in {ctx.ElapsedMilliseconds:N0} ms, Alerts.Count = {Alerts.Count} " );
        }

        private void RaiseAlertsProcessed(bool wasAlertSnoozeChanged = false)
        {
            AlertsProcessed?.Invoke(this, new AlertsProcessedEventArgs(wasAlertSnoozeChanged));
        }

        private void EnqueueEvent( ISerEvent serEvent , EventSource eventSource = EventSource.WEB_SOCKET)
        {
            lock( _eventQueueLock )
            {
                _eventQueue.Enqueue( Tuple.Create( serEvent , eventSource ) );
            }
            EnsureEventProcessor();
        }

        private void EnqueueEvents( IEnumerable<ISerEvent> serEvents , EventSource eventSource = EventSource.WEB_SOCKET)
        {
            if( serEvents == null )
            {
                return;
            }

            lock( _eventQueueLock )
            {
                serEvents.Select( ( ISerEvent e ) => Tuple.Create( e , eventSource ) ).ForEach( _eventQueue.Enqueue );
            }
            EnsureEventProcessor();
        }

        private Task ProcessEvent( ISerEvent serEvent , EventSource eventSource )
        {
            // We need to prevent any more alerts from coming in that none of our functions expects.
            // What if we receive an event after clearAlerts has been called? What if clearAlerts
            // got called but the user logs out while this thread is waiting on the UI thread?
            // Then we'd have a user in a state where they shouldn't see any notifications but
            // would.

            if( !_allowNewData || NO_ALERT_FOR_SITUATION_TYPE_FILTER.Contains( serEvent.Situation_Type ) )
            {
                return Task.CompletedTask;
            }

            IAlert alert;

            // Actions:
            // - If either "acked" or "auto ack" is received from the server, either for an alert
            //   that is contained in the list already or one that is not, remove ALL alerts
            //   matching that situation, regardless of ACK state, since the operator has already
            //   taken care of the situation.
            // - As long as the server continue to publish normal alert events for that situation type,
            //   they will appear in the list. Otherwise, the list will be cleared.
            // - If the alert already exists in that list, update it.
            if( REMOVE_FROM_LIST_ACK_STATE_FILTER.Contains( serEvent.Ack_State ) )
            {
                Alerts.TryGetValue( serEvent.ID , out IAlert eventAlert );
                if( eventAlert != null )
                {
                    RemoveAlert( eventAlert );
                }

                return Task.CompletedTask;
            }
            else if( eventSource == EventSource.WEB_SOCKET )
            {
                if( !WEB_SOCKET_ACK_STATE_FILTER.Contains( serEvent.Ack_State ) )
                {
                    return Task.CompletedTask;
                }
            }
            else if( eventSource == EventSource.QUERY_REQUEST )
            {
                if( REMOVE_FROM_LIST_ACK_STATE_FILTER.Contains( serEvent.Ack_State ) )
                {
                    return Task.CompletedTask;
                }
            }

            alert = Alerts.Find( serEvent.ID );
            if( alert != null )
            {
                UpdateAlert( serEvent , alert );
            }
            else
            {
                // We don't know about this event ID so create a new one

                bool hasRoom = false;

                // We normally want to show all the alerts that require acknowledgement, but show only a maximum number of non ack alert events
                if( EventAlertModel.IsAckNeeded( serEvent ) )
                {
                    hasRoom = Alerts.AckNeededCount < MAX_ALERTS;
                }
                else
                {
                    hasRoom = Alerts.NoAckNeededCount < MAX_ALERTS;
                }

                if( hasRoom )
                {
                    alert = CreateAlert( serEvent , eventSource );
                    // CreateAlert returns null when no situation config matches or Notify is not
                    // true, and such an event is dropped without a log.
                    if( alert != null )
                    {
                        Alerts.Add( alert );
                    }
                }
            }

            return Task.CompletedTask;
        }

        private async Task SituationModifiedMessageReceived(SituationModifiedMessage msg)
        {
            try
            {
                string sourceId = msg.SourceDeviceId;
                string situationType = msg.ModifiedSituationType;

                if (!situationType.HasValue())
                {
                    Log.Info("Situation modified event is invalid. Source Device: " + sourceId + ". Modified Situation Type: " + situationType + ".");
                    return;
                }

                await AddUpdateDeleteSituation(msg.ModifiedSituationType, msg.SourceDeviceId, msg.SituationType, msg.SystemId, msg.Changes);
            }
            // A task may have been canceled.
            catch (Exception e) when (e is TaskCanceledException || e is ArgumentException)
            {
                Log.WarnException(e);
            }
        }

        private async Task AddUpdateDeleteSituation(string modifiedSituationType, string sourceDeviceId, string situationType, string systemId, Dictionary<string, object> changesDict)
        {
            if (!modifiedSituationType.HasValue())
            {
                throw new ArgumentNullException();
            }

            SituationTypeSettingsModel model = null;
            string situationKey = SituationHelper.GetSituationUniqueIdentifier(systemId, modifiedSituationType?.ToString(), sourceDeviceId?.ToString());

            // A removal is tried first with the device ID and then without it, mirroring the
            // fallback order CreateAlert uses when it looks a situation up.
            if (string.Equals("admin/situation_removed", situationType))
            {
                _situationTypeConfigs.TryRemove(situationKey, out model);

                if (model == null)
                {
                    // Try to clear the situation without the device id
                    situationKey = SituationHelper.GetSituationUniqueIdentifier(systemId, modifiedSituationType, null);
                    _situationTypeConfigs.TryRemove(situationKey, out model);
                }
            }
            else
            {
                ISerSituation updatedSituation = null;

                try
                {
                    // Fetch the single situation type for this mod_changed.
                    updatedSituation = await Repository.Events.GetSituationByType(systemId, modifiedSituationType.ToString(), sourceDeviceId?.ToString());
                }
                catch (ArgumentException e)
                {
                    Log.WarnException(e);
                }

                if (updatedSituation != null)
                {
                    // Apply any mod_change values to this situation type if they exist.
                    if (changesDict.TryGetValue("name", out object name))
                    {
                        // A "name" entry whose value is not a string sets Name to null.
                        updatedSituation.Name = name as string; // type is guaranteed to be a string
                    }
                    if (changesDict.TryGetValue("notify", out object notify) && notify != null)
                    {
                        // A non-bool value for "notify" throws InvalidCastException, which the
                        // caller's filter does not catch.
                        updatedSituation.Notify = (bool)notify; // type is guaranteed to be a bool (tested to be true)
                    }

                    if (changesDict.Count > 0)
                    {
                        Log.Debug($"received {changesDict.Count} mod_changes for situation \"{updatedSituation.Name}\"");
                    }

                    // Now rebuild the Situation Model to cache it...
                    model = await AlertConfigurationModel.CreateSituationTypeSettingsModel(updatedSituation, _fileIO);
                    // Add/Update the situation type
                    _situationTypeConfigs.AddOrUpdate(situationKey, model, (key, value) => model);
                }
                else
                {
                    Log.Warn("Failed to ADD or UPDATE. No Situation returned.");
                }
            }
        }

        private void RemoveAlert( IAlert alert )
        {
            // Removal of an alert that is not in the list is a no-op, so removing the same alert
            // twice is harmless.
            if( !Alerts.Remove( alert ) )
            {
                return;
            }

            _snoozeManager.AlertRemoved( alert.GetKey() );
            _alertSoundManager.AlertRemoved( alert.GetKey() );
            _alarmManager.AlertRemoved( alert );
        }

        private IAlert CreateAlert( ISerEvent serEvent, EventSource eventSource )
        {
            // Look up the situation type/device id for new alerts
            string situationKey = SituationHelper.GetSituationUniqueIdentifier(serEvent.SystemId, serEvent
                .Situation_Type, serEvent.Source_Device_ID);
            _situationTypeConfigs.TryGetValue( situationKey, out SituationTypeSettingsModel situationTypeModel );

            // If we can't find the situation type/device id, try just situation type.  For special, type-wide
            // situations that don't call out a source device.  Remember, no source device ID is being passed to server
            // at time of object creation. 
            if (situationTypeModel == null)
            {
                situationKey = SituationHelper.GetSituationUniqueIdentifier(serEvent.SystemId, serEvent
                    .Situation_Type, null);
                _situationTypeConfigs.TryGetValue(situationKey, out situationTypeModel);
            }
            //and if that still fails, this is our fallback.  This has been considered a failure case in the past.
            //But now that "rebuild situation configs" occur more frequently (when changing server point of truth)
            //and change settings(such as enabling /disabling secondary monitor alerts), this is likely to happen more.
            if (situationTypeModel == null)
            {
                _situationTypeConfigs.TryGetValue(serEvent.Situation_Type, out situationTypeModel);
            }
            // Notify is a nullable comparison here, so a config whose Notify is null blocks the
            // alert just as false does.
            if ((situationTypeModel == null) || (situationTypeModel.SerSituation.Notify != true))
            {
                return null;
            }

            var alert = new EventAlertModel(serEvent, situationTypeModel, _loginManager.GetWorkstationId());

            // Query results are flagged as a linear process so the sound manager can treat the
            // retroactive catch-up differently from live events.
            _alertSoundManager.AlertAdded(alert, isFromRetroactiveQuery: (eventSource == EventSource.QUERY_REQUEST));
            AlertUpdated(alert, isNew: true, isSnoozeChanged: false, isSuppressedChanged: false); // this needs to be last so event metadata is set correctly from subclasses

            return alert;
        }

        private IAlert UpdateAlert(ISerEvent serEvent, IAlert alert)
        {
            // The hard cast assumes every alert in the list is an EventAlertModel; any other
            // IAlert would throw a NullReferenceException on the next line.
            var alertModel = alert as EventAlertModel;

            // Capture suppression before the new event replaces SerEvent, so the sound manager is
            // told only when the server changed the suppressed state.
            bool wasSuppressed = alertModel.IsSuppressed;
            alertModel.SerEvent = serEvent;

            AlertUpdated( alert , isNew: false , isSnoozeChanged: false , isSuppressedChanged: alertModel.IsSuppressed != wasSuppressed); // this needs to be last so event metadata is set correctly from subclasses

            return alertModel;
        }

        public DataSourceAlertStatusModel GetAlertStatusByDataSourceID( string dataSourceID , string systemID )
        {
            return _alarmManager.GetAlertStatusByDataSourceID( dataSourceID , systemID );
        }

        public IList<DataSourceAlertStatusModel> GetAllAlertStatuses()
        {
            return _alarmManager.GetAllAlertStatuses();
        }

        public void RegisterForAlarmUpdates( IDataSourceFrameworkElement source )
        {
            _alarmManager.RegisterForUpdates( source );
        }

        public void UnregisterForAlarmUpdates( IDataSourceFrameworkElement source , string dataSourceID = null )
        {
            _alarmManager.UnregisterForUpdates( source , dataSourceID );
        }

        public async Task<LaunchAssociatedVideoResult> LaunchAssociatedVideo( IAlert alert )
        {
            var dataSources = await alert.GetAssociatedDataSources();

            // More than one data source changes the playback state chosen for the opened video
            // cells.
            TabCellsPlaybackState tabCellsPlaybackState = _launchAssociatedVideoHelper.GetTabCellsPlaybackState( alert.Timestamp , dataSources.Count > 1 );

            return _launchAssociatedVideoHelper.LaunchAssociatedVideo( dataSources , tabCellsPlaybackState , alert.GetKey() );
        }
    }
}
