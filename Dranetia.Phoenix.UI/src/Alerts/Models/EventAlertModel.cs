/*
 * Wraps one event as an observable alert for the alert viewer. Assigning a new SerEvent instance
 * copies several values into change-notifying properties: time, alarm index, acknowledgement and
 * suppression state, severity, caption, icon and source. Source and SnoozeIntervals fill
 * themselves lazily on first read, starting background lookups whose results arrive later through
 * their setters. Suppress, Unsuppress and Acknowledge post to the event and update state on
 * success. GetAssociatedDataSources must run before IsForDataSource, which reads the list it
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Alerts.Converters;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Alerts.Models
{
    public class EventAlertModel : SeObservableObject, IAlert
    {
        private bool _isSingleItemExpanded;
        private List<ISerDataSource> _associatedDataSources;
        /// <summary>
        /// Static, so one converter instance is shared by every alert to map a situation type to
        /// its icon.
        /// </summary>
        private static readonly SituationTypeToImageSourceConverter _situationTypeToImageSourceConverter = new SituationTypeToImageSourceConverter();
        private readonly string _workstationId;
        private ISerEvent _serEvent;
        private string _sourceName;
        private DateTime _timestamp;
        /// <summary>
        /// Marks that the async name lookup has started, so it runs at most once even when it finds
        /// nothing.
        /// </summary>
        private bool _retrieveSourceDeviceNameAttempted;
        private int _severity;
        private List<SnoozeInterval> _snoozeIntervals;
        /// <summary>
        /// Marks that the snooze interval lookup has started, so it runs at most once even when it
        /// yields null.
        /// </summary>
        private bool _retrieveSnoozeIntervalsAttempted;
        private bool _snoozed;
        private bool _acknowledged;
        private bool _acknowledgeable;
        private bool _needsAcknowledgement;
        private bool _suppressed;
        private bool _isInfoVisible;
        /// <summary>
        /// Ack states that count as needing acknowledgement. Matching against this list is exact,
        /// and "silenced" also drives IsSuppressed.
        /// </summary>
        private static readonly ReadOnlyCollection<string> _needsAcknowldgementFilter = new ReadOnlyCollection<string>(new List<string> { "ack_needed", "silenced" });
        private string _ackState;
        private string _situationType;
        private string _caption;
        private string _alarmIndex;
        private ImageSource _icon;
        private bool _isViewExpanded;
        private bool _popupBanner;
        private DateTimeOffset? _autoAckTimestamp;

        /// <summary>
        /// Model that represents a single alert in the alert viewer
        /// </summary>
        /// <param name="serEvent"></param>
        /// <param name="situationTypeSettings">Situation type settings for this event.
        /// If being used for editing situation type settings, this should be null.</param>
        /// <param name="workstationId"></param>
        public EventAlertModel(ISerEvent serEvent, SituationTypeSettingsModel situationTypeSettings, string workstationId)
        {
            // SituationTypeSettings must be assigned before SerEvent, because UpdateFromSerEvent
            // reads its Name to build the caption.
            SituationTypeSettings = situationTypeSettings;
            SerEvent = serEvent;
            _workstationId = workstationId;

            // Runs after SerEvent so Timestamp is already parsed. For example, a 12:00:00
            // timestamp with a 30-second timeout gives 12:00:30. A zero or negative timeout leaves
            // AutoAckTimestamp null.
            if (situationTypeSettings != null && SituationTypeSettings.AutoAckTimeout > 0)
            {
                AutoAckTimestamp = Timestamp.AddSeconds(SituationTypeSettings.AutoAckTimeout);
            }

            // With no settings, or settings without a situation, the alert defaults to popping up
            // a banner.
            PopupBanner = SituationTypeSettings?.SerSituation?.PopupBanner ?? true;
        }

        public ISerEvent SerEvent
        {
            set
            {
                // Copying runs only for a different instance and happens before the field is set.
                // Derived properties therefore notify before SerEvent itself, and an equal but new
                // instance is still copied.
                if (!ReferenceEquals(_serEvent, value))
                {
                    UpdateFromSerEvent(value);
                }

                Set(ref _serEvent, value);
            }
            get { return _serEvent; }
        }

        /// <summary>
        /// The source of the alert, trimmed from all unwanted space
        /// </summary>
        public string Source
        {
            get
            {
                // The first read of an empty name starts the lookup without waiting and returns
                // the current value, possibly null. The later Source setter raises the change that
                // refreshes bindings.
                if (!_retrieveSourceDeviceNameAttempted && string.IsNullOrEmpty(_sourceName))
                {
                    _retrieveSourceDeviceNameAttempted = true;
                    SetSourceFromEvent().RunAsync();
                }

                return _sourceName;
            }
            // Values are trimmed, and null stays null. Setting a name here also stops a later
            // getter call from starting the lookup.
            set { Set(ref _sourceName, value?.Trim()); }
        }

        private async Task SetSourceFromEvent()
        {
            try
            {
                // Only a name with a value replaces Source. Failures are logged at debug level and
                // swallowed, leaving Source as it was.
                string sourceName = await SerEvent.GetFriendlySourceNameAsync();
                if (sourceName.HasValue())
                {
                    Source = sourceName;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (DateTime.Compare(_timestamp, value) != 0)
                {
                    _timestamp = value;
                    RaisePropertyChanged(() => Timestamp);
                }
            }
        }

        public string SituationType
        {
            get { return _situationType; }
            set
            {
                if (!string.Equals(_situationType, value))
                {
                    _situationType = value;
                    NotifyPropertyChanged("SituationType");
                }
            }
        }

        public bool IsSingleItemExpanded
        {
            get { return _isSingleItemExpanded; }
            set
            {
                // When the alert cannot expand (no acknowledgement needed), any request is stored
                // as false. An already true value is not reset if CanExpand later turns false; the
                // rule applies on the next set.
                if (CanExpand)
                {
                    Set(ref _isSingleItemExpanded, value);
                }
                else
                {
                    Set(ref _isSingleItemExpanded, false);
                }
            }
        }

        public string AlarmIndex
        {
            get { return _alarmIndex; }
            set { Set(ref _alarmIndex, value); }
        }

        private void UpdateFromSerEvent(ISerEvent serEvent)
        {
            // The event time text is parsed with the current culture and stored in UTC. If parsing
            // fails, Timestamp keeps its previous value, which is the DateTime default on the
            // first event.
            if (DateTime.TryParse(serEvent.Time, out DateTime time))
            {
                Timestamp = time.ToUniversalTime();
            }
            else
            {
                Log.DebugFormat1("AlertModel failed to parse SerEvent.Time: {0}", serEvent.Time);
            }

            int alarmIndex = serEvent.GetAlarmIndexFromProperties();
            // The lookup returns -1 for no index, which maps to null. For example, 3 becomes "3",
            // and GetAssociatedDataSources parses it back.
            AlarmIndex = alarmIndex == -1 ? null : alarmIndex.ToString();

            AckState = serEvent.Ack_State;
            Severity = serEvent.Severity;
            Acknowledgeable = serEvent.Acknowledgeable();
            NeedsAcknowledgement = IsAckNeeded(serEvent);
            // Suppression is true only for the exact ack state "silenced".
            IsSuppressed = string.Equals(serEvent.Ack_State, "silenced");
            // A null property collection makes the comparison false, so the info area is hidden.
            IsInfoVisible = serEvent.Properties?.Count > 0;

            // Caption and icon are rebuilt only when the situation type changes. Later events of
            // the same type keep the earlier caption.
            if (!string.Equals(SituationType, serEvent.Situation_Type))
            {
                SituationType = serEvent.Situation_Type;
                Caption = serEvent.SerEventToToDisplayName(SituationTypeSettings?.Name);
                Icon = (ImageSource)_situationTypeToImageSourceConverter.Convert(SituationType, typeof(ImageSource), null, CultureInfo.CurrentUICulture);
            }

            // The synchronous name lookup overwrites Source only when it finds a name. Otherwise
            // the lazy async lookup in the getter can still fill it.
            string sourceName = SerEventExtensions.GetFriendlySourceName(serEvent);
            if (!string.IsNullOrEmpty(sourceName))
            {
                Source = sourceName;
            }
        }

        public static bool IsAckNeeded(ISerEvent serEvent)
        {
            // A null or unlisted ack state returns false.
            return _needsAcknowldgementFilter.Contains(serEvent.Ack_State);
        }

        public static string KeyProvider(EventAlertModel model)
        {
            return KeyProvider(model.SerEvent);
        }

        /// <summary>
        /// The event ID is the key, so an updated event with the same ID maps to the same alert.
        /// </summary>
        public static string KeyProvider(ISerEvent serEvent)
        {
            return serEvent.ID;
        }

        public bool Acknowledgeable
        {
            get { return _acknowledgeable; }
            set { Set(ref _acknowledgeable, value); }
        }

        public bool NeedsAcknowledgement
        {
            get { return _needsAcknowledgement; }
            set
            {
                if (_needsAcknowledgement != value)
                {
                    _needsAcknowledgement = value;
                    NotifyPropertyChanged("NeedsAcknowledgement");
                    // CanExpand is derived from NeedsAcknowledgement, so its change notice must be
                    // raised here too.
                    RaisePropertyChanged("CanExpand");
                }
            }
        }

        public bool IsSuppressed
        {
            get { return _suppressed; }
            set
            {
                if (_suppressed != value)
                {
                    _suppressed = value;
                    NotifyPropertyChanged("IsSuppressed");
                }
            }
        }

        public int Severity
        {
            get { return _severity; }
            set
            {
                if (_severity != value)
                {
                    _severity = value;
                    RaisePropertyChanged(() => Severity);
                }
            }
        }

        public List<SnoozeInterval> SnoozeIntervals
        {
            get
            {
                // Follows the same once-only pattern as Source. The value is null until the lookup
                // sets it.
                if (!_retrieveSnoozeIntervalsAttempted && _snoozeIntervals == null)
                {
                    _retrieveSnoozeIntervalsAttempted = true;
                    RetrieveSnoozeIntervals();
                }

                return _snoozeIntervals;
            }
            set
            {
                if (!ReferenceEquals(_snoozeIntervals, value))
                {
                    _snoozeIntervals = value;
                    RaisePropertyChanged(() => SnoozeIntervals);
                    // IsSnoozeVisible is computed from this list, so bindings to it must be told
                    // as well.
                    RaisePropertyChanged(() => IsSnoozeVisible);
                }
            }
        }

        /// <summary>
        /// Because this method is async void, all exceptions are caught inside it. Otherwise they
        /// would escape to the synchronization context.
        /// </summary>
        private async void RetrieveSnoozeIntervals()
        {
            try
            {
                ISerSituation serSituation = await SerEvent.GetSituationAsync();
                if (serSituation != null && serSituation.SnoozeIntervals != null)
                {
                    List<SnoozeInterval> list = new List<SnoozeInterval>();
                    foreach (int interval in serSituation.SnoozeIntervals)
                    { 
                        list.Add(new SnoozeInterval(interval));
                    }
                    // The situation's own intervals are kept in their given order. An empty list
                    // becomes null, hiding snooze, and the settings fallback below is not tried.
                    SnoozeIntervals = list.Count > 0 ? list : null;

                }
                else if (SituationTypeSettings?.SerSituation?.SnoozeIntervals?.Count > 0)
                {
                    // The fallback from settings is sorted ascending. For example, 15, 5, 10
                    // becomes 5, 10, 15.
                    SnoozeIntervals = SituationTypeSettings.SerSituation.SnoozeIntervals
                        .OrderBy(interval => interval)
                        .Select(interval => new SnoozeInterval(interval))
                        .ToList();
                }
                else
                {
                    Log.Info("Unable to retrieve situation from the event.");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public bool IsSnoozed
        {
            get { return _snoozed; }
            set
            {
                if (_snoozed != value)
                {
                    _snoozed = value;
                    RaisePropertyChanged(() => IsSnoozed);
                }
            }
        }

        public string GetKey()
        {
            return KeyProvider(this);
        }

        public async Task<bool> Suppress()
        {
            // On success, the returned updated event replaces SerEvent, which re-runs
            // UpdateFromSerEvent and refreshes IsSuppressed. If no updated event comes back, true
            // is still returned but local state is unchanged.
            EventPostResult result = await SerEvent.SilenceAsync(3600);
            if (result.Success)
            {
                if (result.UpdatedEvent != null)
                {
                    SerEvent = result.UpdatedEvent;
                }
                return true;
            }

            return false;
        }

        public async Task<bool> Unsuppress()
        {
            // Passes 0 where Suppress passes 3600. Success and state handling match Suppress.
            EventPostResult result = await SerEvent.SilenceAsync(0);
            if (result.Success)
            {
                if (result.UpdatedEvent != null)
                {
                    SerEvent = result.UpdatedEvent;
                }
                return true;
            }

            return false;
        }

        public async Task<bool> Acknowledge()
        {
            // Stamps this workstation's ID onto the event before posting. On success, only
            // IsAcknowledged is set locally. SerEvent is not replaced, so AckState and
            // NeedsAcknowledgement stay until a new event is assigned.
            SerEvent.Ack_Client_Id = _workstationId;
            EventPostResult result = await SerEvent.AcknowledgeAsync();
            if (result.Success)
            {
                IsAcknowledged = true;
                return true;
            }

            return false;
        }

        public bool IsAcknowledged
        {
            get { return _acknowledged; }
            set
            {
                if (_acknowledged != value)
                {
                    _acknowledged = value;
                    RaisePropertyChanged(() => IsAcknowledged);
                }
            }
        }

        public string AckState
        {
            get { return _ackState; }
            set
            {
                if (!string.Equals(_ackState, value))
                {
                    _ackState = value;
                    NotifyPropertyChanged("AckState");
                }
            }
        }

        public async Task<List<ISerDataSource>> GetAssociatedDataSources()
        {
            if (_associatedDataSources != null)
            {
                // Returns a copy so callers cannot change the cached list.
                return new List<ISerDataSource>(_associatedDataSources);
            }

            // The cache is assigned before the awaits. From here on, IsForDataSource no longer
            // throws, and a call made while lookups are pending reads a partly filled list.
            _associatedDataSources = new List<ISerDataSource>();

            // First see if the event contains the dataSourceID as a property (e.g. system events).
            ISerDataSource matchingDataSource = await SerEvent.GetDataSourceFromProperties();

            if (matchingDataSource != null)
            {
                _associatedDataSources.Add(matchingDataSource);
            }
            else
            {
                // Only input data sources are kept. A null result from the lookup becomes an empty
                // list.
                List<ISerDataSource> associatedDataSources = (await SerEvent.GetAllAssociatedDataSources())?
                    .Where(ds => ds.DataSourceType == DataSourceType.Input)?.ToList() ?? new List<ISerDataSource>();

                // If there is an alarm index, make sure the data source no. matches. If not, just add them all.
                if (int.TryParse(AlarmIndex, out int alarmIndex))
                {
                    _associatedDataSources.AddRange(associatedDataSources.Where(ds => ds.Index == alarmIndex));
                }
                else
                {
                    _associatedDataSources.AddRange(associatedDataSources);
                }
            }

            // An empty result is still cached, so later calls return it without retrying the
            // lookup.
            if (_associatedDataSources.Count == 0)
            {
                Log.Info($"No datasources found: Event ID is {SerEvent.ID}, Source Device ID is {SerEvent.Source_Device_ID}");
            }

            return new List<ISerDataSource>(_associatedDataSources);
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                if (!string.Equals(_caption, value))
                {
                    _caption = value;
                    NotifyPropertyChanged("Caption");
                }
            }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                if (!ReferenceEquals(_icon, value))
                {
                    _icon = value;
                    NotifyPropertyChanged("Icon");
                }
            }
        }

        public string SourceID => SerEvent?.Source_Device_ID;

        public string FriendlySourceUser => SerEvent.GetFriendlySourceUser();

        public bool IsAudible => SerEvent?.Audible_Notify == true;

        public bool IsInfoVisible
        {
            get { return _isInfoVisible; }
            set { Set(ref _isInfoVisible, value); }
        }

        /// <summary>
        /// Reads the field rather than the property, so checking visibility never starts the snooze
        /// lookup.
        /// </summary>
        public bool IsSnoozeVisible => _snoozeIntervals?.Count > 0;

        /// <summary>
        /// Situation type settings associated with event
        /// </summary>
        public SituationTypeSettingsModel SituationTypeSettings { get; }

        /// <summary>
        /// Can only expand if event needs acknowledgement
        /// </summary>
        public bool CanExpand { get { return NeedsAcknowledgement; } }

        public bool PopupBanner
        {
            get { return _popupBanner; }
            set { Set(ref _popupBanner, value); }
        }

        public bool IsViewExpanded
        {
            get { return _isViewExpanded; }
            set { Set(ref _isViewExpanded, value); }
        }

        /// <summary>
        /// Equal to null Timestamp is 0.
        /// </summary>
        public DateTimeOffset? AutoAckTimestamp
        {
            get { return _autoAckTimestamp; }
            set { Set(ref _autoAckTimestamp, value); }
        }

        /// <summary>
        /// Determines whether the specified dataSourceId is related to this alert.
        /// </summary>
        /// <param name="dataSourceId">Id of the data source</param>
        /// <returns>True if is for data source, otherwise false.</returns>
        /// <exception cref="InvalidOperationException">
        /// If called before calling <see cref="GetAssociatedDataSources"/>
        /// </exception>
        public bool IsForDataSource(string dataSourceId)
        {
            // The cache is filled only by GetAssociatedDataSources, so an unset cache is an
            // ordering error, not an empty answer.
            if (_associatedDataSources == null)
            {
                throw new InvalidOperationException("You must first call GetAssociatedDataSources");
            }

            // Null or blank IDs never match.
            if (string.IsNullOrWhiteSpace(dataSourceId))
            {
                return false;
            }

            // IDs are compared with ordinal, case-sensitive string equality.
            return _associatedDataSources.Any(d => d.ID == dataSourceId);
        }
    }
}
