/*
 * Keeps a live list of data sources for an alarm-driven cell sequence. It listens on the default
 * messenger for alert-status messages and event messages, filters each one by the tab mode's
 * data-source and event inclusion settings, and adds matching sources to a locked internal list.
 * The cell sequencer is told about every add, repeat sighting and removal. A source leaves the
 * list when no qualifying alerts remain, when a cleanup finds it no longer matches the settings,
 * or when the user closes its cell; a user close also records a removal time that blocks re-adding
 * it for events no newer than that time. Starting the sequence or changing an inclusion setting
 * runs a cleanup first and then re-requests current alert statuses, which go through the same
 * handler as incoming status messages. Messenger registrations are made in the constructor and
 * dropped in Cleanup.
 */
using System;
using Dranetia.Phoenix.UI.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Shared.Util;
using System.Reactive.Concurrency;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Provides functionality to handle notifications of changes in the alarm status.
    /// </summary>
    public class AlarmSequenceTabModeViewModel : SequenceTabModeViewModel, IAlarmCellSequencerHost
    {
        /// <summary>
        /// Ack states that let an event add or update a data source in
        /// HandleDataSourceRelatedEventReceivedMessage; any other Ack_State value is ignored, and
        /// matching uses exact, case-sensitive string equality.
        /// </summary>
        private static readonly ReadOnlyCollection<string> ADD_TO_LIST_ACK_STATE_FILTER = new ReadOnlyCollection<string>(new List<string>()
        {
            "ack_needed",
            "no_ack_needed"
        });

        /// <summary>
        /// Handed to the base class through the NonAutoPauseActions override.
        /// </summary>
        private static readonly ReadOnlyCollection<UserPlaybackAction> ALARMSEQUENCE_NON_AUTO_PAUSE_ACTIONS = new ReadOnlyCollection<UserPlaybackAction>(new List<UserPlaybackAction>()
        {
            UserPlaybackAction.EscapeButtonPressed,
            UserPlaybackAction.DisconnectingCell
        });

        public RelayCommand EditSelectedEventsCommand { get; private set; }

        /// <summary>
        /// Process-wide default cache, keyed by data source ID, holding the UTC time the user last
        /// closed that source's cell. AddDataSourceRemovalTime writes it and
        /// CanAddDataSourceToSequence reads it; any other use of MemoryCache.Default with the same
        /// key strings would share these entries.
        /// </summary>
        private readonly MemoryCache _dataSourceRemovalTimes = MemoryCache.Default;

        /// <summary>
        /// Backing list for DataSourcesToSequence; every read and write locks on the list itself,
        /// because messenger handlers and awaited continuations can touch it at different times.
        /// </summary>
        private readonly List<DataSourceModel> _dataSourcesToSequence = new List<DataSourceModel>();

        /// <summary>
        /// Built once in the static constructor as a copy of the base sequence properties plus the
        /// alarm-specific ones, and returned by AutoPersistProperties.
        /// </summary>
        protected static readonly Dictionary<string, PropertyInfo> ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES;
        /// <summary>
        /// Watches the current alarm model's inclusion settings; it is rebuilt on every tab mode
        /// change so that only the active model triggers cleanups.
        /// </summary>
        private PropertyObserver<AlarmSequenceTabModeModel> _tabModePropertyObserver;
        private readonly IAlertsManager _alertsManager;
        private readonly ICustomUiComponent _customUiComponent;

        public AlarmSequenceTabModeViewModel(ISecurityManager securityManager,
            ISchedulerFactory schedulerFactory,
            AlarmSequenceTabModeModel tabMode,
            TabViewModel parentTabViewModel,
            ICustomUiComponent customUiComponent,
            ICellSequencer cellSequencer,
            IAlertsManager alertsManager) : base(securityManager, schedulerFactory, tabMode, parentTabViewModel, cellSequencer)
        {
            _customUiComponent = customUiComponent;
            _alertsManager = alertsManager;
            EditSelectedEventsCommand = new RelayCommand(ExecuteEditSelectedEventsCommand);

            // Registers with this instance as recipient, so the single Unregister(this) in Cleanup
            // removes all three handlers.
            Messenger.Default.Register<AlarmStatusMessage>(this, AlarmStatusMessageReceived);

            Messenger.Default.Register<DataSourceRelatedEventReceivedMessage>(this, DataSourceRelatedEventReceived);
            Messenger.Default.Register<AlarmIndexRelatedEventReceivedMessage>(this, AlarmIndexRelatedEventReceived);

            AllowDuplicateDataSourcesInSourceList = false;

            // The diagnostics view model gets GetDiagnosticsString as a callback; whether
            // diagnostics are enabled comes from application settings.
            DiagnosticsViewModel = new DiagnosticsViewModel(GetDiagnosticsString, Settings.Default.EnableAlarmSequenceDiagnostics);
        }

        public DiagnosticsViewModel DiagnosticsViewModel { get; }

        #region Overrides

        static AlarmSequenceTabModeViewModel()
        {
            var alarmSequenceModelType = typeof(AlarmSequenceTabModeModel);
            // Copies the base dictionary so that adding the alarm properties leaves the shared
            // base set unchanged.
            ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES = new Dictionary<string, PropertyInfo>(SEQUENCE_AUTO_PERSIST_PROPERTIES);
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "AutoCloseTime");
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "AutoCloseMode");
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "AutoCloseTimeUnit");
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "DataSourcesToIncludeMode");
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "EventsToIncludeMode");
            AddAutoPersistProperty(ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES, alarmSequenceModelType, "SelectedEvents");
        }

        public override void Cleanup()
        {
            // Unregistering before the base cleanup stops new messages from reaching handlers
            // while the instance is being torn down.
            Messenger.Default.Unregister(this);
            IsPlayingChanged();
            base.Cleanup();
        }


        //When the tabmode changes this gets hit
        protected override void OnTabModeChanged(TabModeModel oldTabMode, TabModeModel newTabMode)
        {
            base.OnTabModeChanged(oldTabMode, newTabMode);
            NotifyPropertyChanged("AlarmSequenceTabMode");

            // Detaches the observer from the previous model so that its setting changes can no
            // longer trigger cleanups here.
            if (_tabModePropertyObserver != null)
            {
                _tabModePropertyObserver.
                    UnregisterHandler(x => x.DataSourcesToIncludeMode).
                    UnregisterHandler(x => x.EventsToIncludeMode).
                    UnregisterHandler(x => x.SelectedEvents);
                _tabModePropertyObserver = null;
            }
            // When the new mode is not an alarm model, the observer stays null and setting changes
            // are not watched.
            if (newTabMode is AlarmSequenceTabModeModel alarmSequence)
            {
                // All three handlers do the same thing: drop sources that no longer match, then
                // re-request current statuses so that newly matching sources can join. The request
                // task goes to RunAsync and is not awaited here.
                _tabModePropertyObserver = new PropertyObserver<AlarmSequenceTabModeModel>(alarmSequence)
                    .RegisterHandler(x => x.DataSourcesToIncludeMode, (x) =>
                    {
                        CleanupDataSources();
                        this.RequestAlertAlarmStatuses().RunAsync();
                    })
                    .RegisterHandler(x => x.EventsToIncludeMode, (x) =>
                    {
                        CleanupDataSources();
                        this.RequestAlertAlarmStatuses().RunAsync();
                    })
                    .RegisterHandler(x => x.SelectedEvents, (x) =>
                    {
                        CleanupDataSources();
                        this.RequestAlertAlarmStatuses().RunAsync();
                    });
            }
        }

        #endregion //Overrides

        #region Properties

        public AlarmSequenceTabModeModel AlarmSequenceTabMode
        {
            // Null when the tab mode is not an alarm model; most methods below dereference it
            // without a check.
            get { return TabMode as AlarmSequenceTabModeModel; }
        }

        #endregion //Properties

        #region Methods

        // The primary method that handles when an alert comes in.
        //  Here we do want to guard against exceptions, so that we don't break a subcription if an occurs
        private async void AlarmStatusMessageReceived(AlarmStatusMessage msg)
        {
            // Messages that carry a RequestMessage are skipped; only messages without one are
            // handled, with isFromOurRequest false. Because the method is async void, the catch
            // below is what keeps an exception from escaping to the synchronization context.
            if (IsCleanedUp || msg.RequestMessage != null)
            {
                return;
            }

            try
            {
                await HandleAlarmStatusMessage(msg.AlertStatus, false);

            }
            catch (Exception e)
            {
                Log.WarnException("Exception processing alarm status message for datasource " + msg.DataSourceID, e);
            }
        }
        private List<IAlert> GetEventsMaintainingDataSource(DataSourceAlertStatusModel alertStatus)
        {
            // Returns the alerts that justify keeping the source in the sequence. A null status
            // gives an empty list, which HandleAlarmStatusMessage would treat as "remove".
            List<IAlert> eventsMaintainingThisDataSource = new List<IAlert>();

            if (alertStatus is null)
            {
                return eventsMaintainingThisDataSource;
            }

            // In ALL events mode every alert counts.
            if (AlarmSequenceTabMode.EventsToIncludeMode == EventsToIncludeMode.ALL)
            {
                eventsMaintainingThisDataSource.AddRange(alertStatus.Alerts);
                return eventsMaintainingThisDataSource;
            }

            // The projection is lazy and is enumerated again for each alert tested. For example,
            // with selected types {A, B} and alerts of types A and C, only the A alert is
            // returned.
            var selectedSituations = AlarmSequenceTabMode.SelectedEvents.Select(m => m.EventType);

            eventsMaintainingThisDataSource
                .AddRange(alertStatus.Alerts
                .Where(a => selectedSituations.Contains(a.SituationType)));

            return eventsMaintainingThisDataSource.ToList();
        }

        /// <summary>
        /// Handle the alarm status From <see cref="AlarmStatusMessageReceived(AlarmStatusMessage)"/>
        /// </summary>
        internal async Task HandleAlarmStatusMessage(DataSourceAlertStatusModel alertStatus, bool isFromOurRequest)
        {
            if (alertStatus is null)
            {
                return;
            }

            // In SELECTED data-source mode, status for a source that is not on the tab's list is
            // ignored entirely; it is neither added nor removed.
            if (AlarmSequenceTabMode.DataSourcesToIncludeMode == DataSourcesToIncludeMode.SELECTED)
            {
                //Don't manage a DataSource that the user hasn't chosen to manage
                if (!AlarmSequenceTabMode.DataSources.Any(ds => string.Equals(ds.ID, alertStatus.DataSourceID)))
                {
                    return;
                }
            }

            // Filters a snapshot by ID. Adds check for the ID under the lock, so this normally
            // holds zero or one entry.
            IList<DataSourceModel> dataSourcesToAddToSequence = DataSourcesToSequence
                .Where(d => string.Equals(d.DataSourceID, alertStatus.DataSourceID))
                .ToList();


            var eventsMaintainingThisDataSource = GetEventsMaintainingDataSource(alertStatus);

            // With no qualifying alerts left, every matching entry is removed through the public
            // override, which also closes its host cell.
            if (eventsMaintainingThisDataSource.Count == 0) // Maintaining events is the indicator to keep the dds in the sequence
            {
                foreach (var datasourceModel in dataSourcesToAddToSequence)
                {
                    Log.Debug(
                        "Removing datasource \"" + datasourceModel.Name +
                        "\" from sequence because all alerts have been acknowledged.");

                    RemoveDataSourceFromSequence(datasourceModel);
                }
            }
            else if (alertStatus.IsNew || isFromOurRequest)
            {
                if (dataSourcesToAddToSequence.Count == 0)
                {
                    // Max is safe here because the list is known to be non-empty; the newest alert
                    // time is checked against any recorded user removal.
                    var latestEventTime = eventsMaintainingThisDataSource.Max(a => a.Timestamp);
                    if (CanAddDataSourceToSequence(alertStatus.DataSourceID, latestEventTime))
                    {
                        // While this lookup is awaited, another message can add the same ID, which
                        // is why the list is checked again under the lock before adding.
                        ISerDataSource serDataSourceForAlert = await SecurityManager.Repository.DataSources.GetDataSourceAsync(alertStatus.DataSourceID);
                        if (serDataSourceForAlert != null)
                        {
                            DataSourceModel sequenceDataSource = new AlarmSequenceDataSourceModel(serDataSourceForAlert);
                            bool added = false;
                            lock (_dataSourcesToSequence)
                            {
                                if (!_dataSourcesToSequence.Any(d => string.Equals(d.DataSourceID, alertStatus.DataSourceID)))
                                {
                                    _dataSourcesToSequence.Add(sequenceDataSource);
                                    added = true;
                                }
                            }
                            // The sequencer is notified outside the lock, and only by the call
                            // that actually inserted the entry.
                            if (added)
                            {
                                CellSequencer.OnDataSourceAddedToSequence(sequenceDataSource);
                            }
                        }
                    }
                }
                else
                {
                    // A source already in the sequence is reported again instead of being
                    // duplicated.
                    foreach (var dataSourceToUpdateInSequence in dataSourcesToAddToSequence)
                    {
                        CellSequencer.OnDataSourceAlreadyExistsInSequence(dataSourceToUpdateInSequence);
                    }
                }
            }
        }

        /// <summary>
        /// Is this datasource OK to add to cell sequencer?
        /// </summary>
        private bool CanAddDataSourceToSequence(string dataSourceID, DateTime? eventTimestamp)
        {
            // A missing timestamp always allows the add, for example when an event time fails to
            // parse.
            if (eventTimestamp.HasValue)
            {
                // The timestamp must be UTC because removal times are stored from DateTime.UtcNow.
                eventTimestamp.Value.ThrowIfNotUtc();
                var datasourceRemovalTime = (DateTime?)_dataSourceRemovalTimes.Get(dataSourceID);
                if (datasourceRemovalTime != null)
                {
                    // An event at or before the removal time is rejected. With a removal at 10:00
                    // UTC, an event at 09:59 or 10:00 is refused and one at 10:01 is accepted. The
                    // cache Get above also renews the entry's sliding expiration.
                    if (eventTimestamp.Value <= datasourceRemovalTime)
                    {
                        Log.Debug(
                            $"\"{dataSourceID}\" was not added to sequence because the event time {eventTimestamp.Value} is older than the datasource removal time {datasourceRemovalTime.Value}.");
                        return false;
                    }
                }
            }

            return true;
        }

        public override void RemoveDataSourceFromSequence(DataSourceModel dataSource)
        {
            // Public removals always close the host cell.
            RemoveDataSourceFromSequence(dataSource,true);
        }

        private void RemoveDataSourceFromSequence(DataSourceModel dataSource,bool closeHostCell=true)
        {
            // The base removal runs first, then the entry is taken out of this view model's own
            // list.
            base.RemoveDataSourceFromSequence(dataSource);

            bool removeSucceeded = false;
            int index = 0;
            lock (_dataSourcesToSequence)
            {
                // The index is captured before the removal so the sequencer learns where the entry
                // was; removing B from [A, B, C] reports index 1. If the entry is absent, Remove
                // returns false and no notification is sent.
                index = _dataSourcesToSequence.IndexOf(dataSource);
                removeSucceeded = _dataSourcesToSequence.Remove(dataSource);
            }

            if (removeSucceeded)
            {
                CellSequencer.OnDataSourceRemovedFromSequence(dataSource, closeHostCell, false, index);
            }
        }

        /// <summary>
        /// Handlers ignore messages after cleanup and while the parent tab is still being
        /// constructed.
        /// </summary>
        private bool ShouldProcessRequest => !IsCleanedUp && !ParentTabViewModel.IsConstructing;

        // Handler for DataSourceRelatedEvent (SerEvent) messages 
        private async void DataSourceRelatedEventReceived(DataSourceRelatedEventReceivedMessage msg)
        {
            if (ShouldProcessRequest)
            {
                // Failures are logged at debug level so that one bad message does not surface from
                // this async void handler.
                try
                {
                    await HandleDataSourceRelatedEventReceivedMessage(msg.DataSourceId, msg.SerEvent);
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }
        }

        // Handler for SerEvent messages containing a relevant AlarmIndex that needs to be converted
        private async void AlarmIndexRelatedEventReceived(AlarmIndexRelatedEventReceivedMessage msg)
        {
            if (!ShouldProcessRequest)
            {
                Log.Debug($"Not processing request for event {msg?.SerEvent?.ID ?? "unknown"}");
                return;
            }

            try
            {
                var serEvent = msg.SerEvent;
                var alarmIndex = msg.AlarmIndex;
                // A negative alarm index or a missing event is treated as too little information,
                // and the message is dropped with an info log.
                if (serEvent is null || alarmIndex <= -1) //Our expected error case
                {
                    Log.Info("Event ID: " + (serEvent?.ID ?? "unknown") + " did not have sufficient information to process this request.");
                    return;
                }

                // ConfigureAwait(true) resumes on the captured context, so the handling below
                // continues there. A null result means no data source matches the index.
                var dataSrourceId = await serEvent.GetDataSourceIdFromAlarmIndex(alarmIndex).ConfigureAwait(true);
                if (dataSrourceId != null)
                {
                    await HandleDataSourceRelatedEventReceivedMessage(dataSrourceId.ID, serEvent).ConfigureAwait(true);
                }
                else
                {
                    Log.Info($"Could not locate a data source with the index {alarmIndex} for {serEvent.ID}");
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);              
            }
         
        }

        /// <summary>
        /// Single point for handling a DataSourceRelatedEventReceived handler.
        /// </summary>
        public async Task HandleDataSourceRelatedEventReceivedMessage(string dataSourceID, ISerEvent serEvent)
        {
            // Events only drive the sequence in SELECTED events mode with a non-empty selection;
            // in ALL mode, sources come only from the alert-status path. The cleanup and
            // construction checks are repeated because this method is public and can be called
            // without going through the handlers.
            if (AlarmSequenceTabMode.EventsToIncludeMode != EventsToIncludeMode.SELECTED ||
                    string.IsNullOrEmpty(dataSourceID) ||
                    serEvent is null ||
                    AlarmSequenceTabMode.SelectedEvents == null ||
                    AlarmSequenceTabMode.SelectedEvents.Count == 0 ||
                    IsCleanedUp ||
                    ParentTabViewModel.IsConstructing)
            {
                return;
            }

            //Return if we do not want to add this DS based on event selection
            if (!IsEventInSelectedEventsList(serEvent))
            {
                return;
            }

            //Return if we do not want to add this DS to Sequencer based on data source selection
            if (!IsDataSourceInSelectedDataSourcesList(dataSourceID))
            {
                return;
            }

            //If datasource is already in the sequence this should be empty
            IList<DataSourceModel> dataSourcesToAddToSequence = DataSourcesToSequence
                .Where(d => string.Equals(d.DataSourceID, dataSourceID))
                .ToList();

            // The ack-state filter runs after the snapshot is taken but before any add or update.
            if (!ADD_TO_LIST_ACK_STATE_FILTER.Contains(serEvent.Ack_State))
            {
                return;
            }

            if (dataSourcesToAddToSequence.Count == 0)
            {
                //Bail out here if we shouldn't add the data soruce for any reason.
                if (!CanAddDataSourceToSequence(dataSourceID, GetSerEventTimestamp(serEvent)))
                {
                    return;
                }

                var serDataSourceForAlert = await SecurityManager.Repository.DataSources.GetDataSourceAsync(dataSourceID);

                if (serDataSourceForAlert != null)
                {
                    // Only the event path rejects non-video sources; HandleAlarmStatusMessage adds
                    // sources without checking their type.
                    if (serDataSourceForAlert.DataSourceType != DataSourceType.VIDEO)
                    {
                        Log.Debug($"Will not add a non-video DataSource {dataSourceID} to alarm sequence");
                        return;
                    }

                    AlarmSequenceDataSourceModel sequenceDataSource = new AlarmSequenceDataSourceModel(serDataSourceForAlert);
                    DataSourceModel existing;
                    // Checks the list again under the lock because the await above lets another
                    // call add the same ID. In that case the event is recorded on the existing
                    // entry and no add notification is sent.
                    lock (_dataSourcesToSequence)
                    {
                        existing = _dataSourcesToSequence.FirstOrDefault(d => string.Equals(d.DataSourceID, dataSourceID));
                        if (existing == null)
                        {
                            _dataSourcesToSequence.Add(sequenceDataSource);
                        }
                    }
                    if (existing != null)
                    {
                        AddEventToDataSource(existing as AlarmSequenceDataSourceModel, serEvent);
                        return;
                    }
                    // The sequencer hears about the new source before the event is recorded on it.
                    CellSequencer.OnDataSourceAddedToSequence(sequenceDataSource);
                    AddEventToDataSource(sequenceDataSource, serEvent);
                }
                else
                {
                    Log.Debug("Tried to add datasource \"" + dataSourceID + "\" to sequence but could not locate an associated SerDataSource.");
                }
            }
            else
            {
                // For a source already in the sequence, the sequencer is told it was seen again
                // and the event is recorded on it.
                foreach (var dataSourceToUpdateInSequence in dataSourcesToAddToSequence)
                {
                    CellSequencer.OnDataSourceAlreadyExistsInSequence(dataSourceToUpdateInSequence);
                    AddEventToDataSource(dataSourceToUpdateInSequence as AlarmSequenceDataSourceModel, serEvent);
                }
            }
        }

        /// <summary>
        /// Returns true if this datasourceid is on the included datasource list, or if we DS selection code to 'ALL'
        /// </summary>
        private bool IsDataSourceInSelectedDataSourcesList(string dataSourceId)
        {
            //DS selection code is ALL, so IS IN THE LIST
            if (AlarmSequenceTabMode.DataSourcesToIncludeMode == DataSourcesToIncludeMode.ALL)
            {
                // In ALL data-source mode every source qualifies.
                return true;
            }

            // In SELECTED mode, a null data-source list rejects every source.
            return AlarmSequenceTabMode.DataSources != null && AlarmSequenceTabMode.DataSources.Any(d => string.Equals(d.ID, dataSourceId));
            
        }

        /// <summary>
        /// Returns true if the event selection code is 'SELECTED' and this event is on the selected events list
        /// </summary>
        private bool IsEventInSelectedEventsList(ISerEvent serEvent)
        {
            // Always false in ALL events mode. Otherwise the event's Situation_Type must exactly
            // equal one selected EventType.
            return (AlarmSequenceTabMode.EventsToIncludeMode == EventsToIncludeMode.SELECTED && AlarmSequenceTabMode.SelectedEvents.Any(e => string.Equals(e.EventType, serEvent.Situation_Type)));
        }

        // Retrieve the DateTime parsed as UTC from the SerEvent message
        private DateTime? GetSerEventTimestamp(ISerEvent serEvent)
        {
            DateTime? eventTimestamp = null;
            // TryParse uses the current culture. A time with no offset parses as Unspecified and
            // ToUniversalTime treats it as local time; one with Z or an offset parses as Local and
            // converts back to UTC.
            if (DateTime.TryParse(serEvent.Time, out DateTime tmpTimestamp))
            {
                eventTimestamp = tmpTimestamp.ToUniversalTime();
            }
            else
            {
                Log.Debug("Failed to parse SerEvent.Time: " + serEvent.Time);
            }

            return eventTimestamp;
        }

        /// <summary>
        /// Open the dialog for the user to edit selected events
        /// </summary>
        private void ExecuteEditSelectedEventsCommand()
        {
            // DialogResult true means the user confirmed the dialog; on cancel the selection is
            // left as it was.
            var selectEventWindowViewModel = _customUiComponent.ShowSelectEventWindow(AlarmSequenceTabMode.SelectedEvents);

            if (selectEventWindowViewModel.DialogResult)
            {
                ObservableCollection<SituationModel> selectionList;
                if (selectEventWindowViewModel.SelectedSituationsList != null)
                {
                    // The selection is copied into a new collection, and assigning it sets the
                    // SelectedEvents property that the observer from OnTabModeChanged is
                    // registered on.
                    selectionList = new ObservableCollection<SituationModel>(selectEventWindowViewModel.SelectedSituationsList);
                }
                else
                {
                    Log.Warn("SelectedSituationList is null");
                    // A confirmed dialog with a null list clears the selection.
                    selectionList = new ObservableCollection<SituationModel>();
                }

                AlarmSequenceTabMode.SelectedEvents = selectionList;
            }
        }


        #endregion //Methods

        #region OVERRIDES of SequenceTabMode





        /// <summary>
        /// The source list cannot be reordered or filled by drag and drop in this mode.
        /// </summary>
        public override bool CanDragDropSourceList => false;

        public override IReadOnlyList<DataSourceModel> DataSourcesToSequence
        {
            get
            {
                lock (_dataSourcesToSequence)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // handlers add or remove entries.
                    return new List<DataSourceModel>(_dataSourcesToSequence);
                }
            }
        }

        // for this TabMode, we need to initialize the source list to empty when first going into edit mode
        protected override bool HandleAutoEditMode()
        {
            // In ALL data-source mode, the base auto-edit handling is skipped and false is
            // returned.
            if (AlarmSequenceTabMode.DataSourcesToIncludeMode == DataSourcesToIncludeMode.ALL)
            {
                return false;
            }

            return base.HandleAutoEditMode();
        }

        protected override bool CanExecuteStartSequenceCommand()
        {
            // The sequence can start only when it is not playing, not being edited, and has a
            // parent tab.
            return !IsPlaying && !IsEditMode && ParentTabViewModel != null;
        }

        protected override void OnCellClosedByUser(VideoCellViewModelBase videoCell)
        {
            //if the user manually closes a cell, we need to remove the associated datasource in the sequence
            var dsToRemove = CellSequencer.ActiveDataSources.Where(d => string.Equals(d.DataSourceID, videoCell.DataSource.ID)).ToList();
            foreach (DataSourceModel d in dsToRemove)
            {
                RemoveDataSourceFromSequence(d);
                // Recording the removal time stops alerts or events no newer than this close from
                // bringing the source straight back.
                AddDataSourceRemovalTime(d.DataSourceID);
            }

        }

        public void AddDataSourceRemovalTime(string dataSourceID)
        {
            CacheItemPolicy policy = new CacheItemPolicy();
            // The one-hour sliding expiration renews on each cache read. After an hour with no
            // reads the entry expires, and any event can re-add the source. Setting it again
            // overwrites an earlier time.
            policy.SlidingExpiration = TimeSpan.FromHours(1);

            _dataSourceRemovalTimes.Set(dataSourceID, DateTime.UtcNow, policy);
        }

        protected AlarmSequenceTabModeModel PersistedAlarmSequenceTabMode
        {
            // Null when the persisted model is not an alarm model.
            get { return PersistedSequenceTabMode as AlarmSequenceTabModeModel; }
        }

        protected override void StartSequence()
        {
            // Stale sources are dropped before the base start. The status request afterwards adds
            // sources that currently have qualifying alerts.
            CleanupDataSources();
            base.StartSequence();
            this.RequestAlertAlarmStatuses().RunAsync();
        }

        private bool CleanupDataSourcesSelectedDataSourcesFilterPredicate(string dataSourceID)
        {
            // Keeps a source only if its ID is on the tab's selected data-source list.
            return AlarmSequenceTabMode.DataSources.Any(d => string.Equals(d.ID, dataSourceID));
        }

        private bool CleanupDataSourcesSelectedEventsFilterPredicate(DataSourceModel dataSource, IList<string> selectedSituationTypes)
        {
            // A source stays if it has received a no-ack-needed event of a selected type, or if
            // the alerts manager still reports an alert of a selected type for it. For example,
            // with selected {A}, a source whose only alert is type C is removed unless it earlier
            // received a no-ack-needed A event.
            var tmpAlarmSeqDataSource = dataSource as AlarmSequenceDataSourceModel;
            if (tmpAlarmSeqDataSource != null && tmpAlarmSeqDataSource.NoAckNeededSituationTypesReceived.Any(situationType => selectedSituationTypes.Contains(situationType)))
            {
                return true;
            }


            var alertStatusForDataSource = _alertsManager.GetAlertStatusByDataSourceID(
                dataSource.DataSourceID, dataSource.SystemID);

            if (alertStatusForDataSource != null && alertStatusForDataSource.Alerts.Any(alert => selectedSituationTypes.Contains(alert.SituationType)))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Removes Datasources from the sequence that no longer meet the selected criteria
        /// </summary>
        private void CleanupDataSources()
        {
            
            if (AlarmSequenceTabMode.DataSourcesToIncludeMode == DataSourcesToIncludeMode.SELECTED)
            {
                // Iterates a snapshot because RemoveDataSourceFromSequence changes the list during
                // the loop.
                foreach (DataSourceModel dataSource in DataSourcesToSequence.ToList())
                {
                    if (!CleanupDataSourcesSelectedDataSourcesFilterPredicate(dataSource.DataSourceID))
                    {
                        RemoveDataSourceFromSequence(dataSource);
                    }
                }
            }

            if (AlarmSequenceTabMode.EventsToIncludeMode == EventsToIncludeMode.SELECTED)
            {
                // The selected types are materialized once and reused for every source.
                var selectedSituationTypes = AlarmSequenceTabMode.SelectedEvents.Select(s => s.EventType).ToList();
                foreach (DataSourceModel dataSource in DataSourcesToSequence.ToList())
                {
                    if (!CleanupDataSourcesSelectedEventsFilterPredicate(dataSource, selectedSituationTypes))
                    {
                        RemoveDataSourceFromSequence(dataSource);
                    }
                }
            }

            // Finally, closes any cell whose data source ID is no longer in the sequence,
            // including cells left over from the removals above.
            for (int i = 0; i <= this.CellCount - 1; i++)
            {
                string dataSourceID = GetDataSourceIdByCellIndex(i);
                if (dataSourceID.HasValue() && DataSourcesToSequence.Any(d => string.Equals(d.DataSourceID, dataSourceID)) == false)
                {
                    CloseCell(i).RunAsync();
                }
            }

        }

        private async Task RequestAlertAlarmStatuses()
        {
            // Every selected source starts out as pending, keyed by ID, so each one is looked up
            // even if no global status covers it.
            var requestList = AlarmSequenceTabMode.DataSources.Select(d => d.SerDataSource).ToDictionary(d => d.ID);
            IList<DataSourceAlertStatusModel> alertStatuses;
            // In ALL data-source mode, every known status is handled and its ID is struck from the
            // pending set. With selected {X, Y} and global statuses for {X, Z}, X and Z are
            // handled here and Y is looked up afterwards.
            if (AlarmSequenceTabMode.DataSourcesToIncludeMode == DataSourcesToIncludeMode.ALL)
            {
                alertStatuses = _alertsManager.GetAllAlertStatuses();
                foreach (var alertStatus in alertStatuses)
                {
                    await HandleDataSourceAlertStatus(alertStatus);
                    requestList.Remove(alertStatus.DataSourceID);
                }
            }

            foreach (var unhandledDataSource in requestList.Values)
            {
                // The lookup can return null, and HandleAlarmStatusMessage returns at once for
                // null.
                var alertStatus = _alertsManager.GetAlertStatusByDataSourceID(unhandledDataSource.ID, unhandledDataSource.SystemId);
                await HandleDataSourceAlertStatus(alertStatus);
            }
        }

        private async Task HandleDataSourceAlertStatus(DataSourceAlertStatusModel alertStatus)
        {
            // Marks the status as requested so that existing alerts can add a source even when the
            // status is not flagged new.
            await HandleAlarmStatusMessage(alertStatus, isFromOurRequest: true);
        }


        protected override IList<UserPlaybackAction> NonAutoPauseActions
        {
            get { return ALARMSEQUENCE_NON_AUTO_PAUSE_ACTIONS; }
        }

        protected override Dictionary<string, PropertyInfo> AutoPersistProperties
        {
            get { return ALARM_SEQUENCE_AUTO_PERSIST_PROPERTIES; }
        }

        #endregion OVERRIDES of SequenceTabMode

        #region Helper functions

        private void AddEventToDataSource(AlarmSequenceDataSourceModel dataSource,
            ISerEvent serEvent)
        {
            if (dataSource == null)
            {
                return;
            }

            // Only no-ack-needed events are recorded, since those are what
            // CleanupDataSourcesSelectedEventsFilterPredicate checks; ack-needed events rely on
            // the alerts manager's status instead.
            if (serEvent.Ack_State == "no_ack_needed")
            {
                dataSource.NoAckNeededSituationTypesReceived.Add(serEvent.Situation_Type);
            }
        }

        private string GetDiagnosticsString()
        {
            // The header count comes from this snapshot, while the loop below takes a fresh one,
            // so the count and the listed entries can differ if the list changes in between.
            var datasources = DataSourcesToSequence;
            var sb = new StringBuilder();

            // do our header
            var formatString = "{0, -20} {1}\n";
            sb.AppendFormat(formatString, "IsPlaying", IsPlaying);
            sb.AppendFormat(formatString, "IsCleanedUp", IsCleanedUp);
            sb.AppendFormat(formatString, "# Datasources", datasources.Count);
            sb.AppendLine(new string('-', 40));

            // ask all the data sources for their diagnostics string
            foreach (var dataSource in DataSourcesToSequence)
            {
                sb.AppendLine(dataSource.DiagnosticsString);
            }

            var diagString = sb.ToString();
            // The text is logged at info level as well as being returned to the diagnostics view
            // model.
            Log.Info("\n\n" + diagString);
            return diagString;
        }

        #endregion
    }
}
