/*
 * Serializable settings model for the alarm sequence tab mode. It adds event and data source
 * inclusion modes, an auto-close duration and mode, and a list of selected events to the sequence
 * model. Setters raise change notifications, and the time and unit setters also announce the
 * derived AutoCloseTimeSpan and MinAutoCloseTime. Clone fills a fresh instance through CopyTo,
 * which copies these settings after the base copy. IsEquivalentTo extends the base comparison with
 * the same settings and checks the selected events name by name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Prime.SourceList;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    [DataContract]
    public class AlarmSequenceTabModeModel : SequenceTabModeModel
    {
        private EventsToIncludeMode _eventsToInclude;
        private DataSourcesToIncludeMode _dataSourcesToInclude;
        /// <summary>
        /// A new instance defaults to auto-closing after 15 minutes.
        /// </summary>
        private int _autoCloseTime = 15;
        private TimeUnit _autoCloseTimeUnit = TimeUnit.Minutes;
        private ObservableCollection<SituationModel> _selectedEvents;
        private AutoCloseMode _autoCloseMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSequenceTabModeModel" /> class.
        /// </summary>
        public AlarmSequenceTabModeModel()
        {
            // A new model starts with an empty event list, one-at-a-time replacement and manual
            // z-ordering enabled.
            SelectedEvents = new ObservableCollection<SituationModel>();
            ReplacementMethod = ReplacementMethodType.ONE_AT_A_TIME;
            IsManualZIndexEnabled = true;
        }

        [DataMember]
        public EventsToIncludeMode EventsToIncludeMode
        {
            get => _eventsToInclude;
            set => Set(ref _eventsToInclude, value);
        }

        [DataMember]
        public DataSourcesToIncludeMode DataSourcesToIncludeMode
        {
            get => _dataSourcesToInclude;
            set => Set(ref _dataSourcesToInclude, value);
        }

        [DataMember]
        public int AutoCloseTime
        {
            get => _autoCloseTime;
            set
            {
                // Set reports whether the value changed, so the dependent notification fires only
                // on a real change.
                if (Set(ref _autoCloseTime, value))
                {
                    RaisePropertyChanged(() => AutoCloseTimeSpan);
                }
            }
        }

        [DataMember]
        public TimeUnit AutoCloseTimeUnit
        {
            get => _autoCloseTimeUnit;
            set
            {
                // A unit change alters both the resulting span and the minimum allowed count, so
                // both are announced.
                if (Set(ref _autoCloseTimeUnit, value))
                {
                    RaisePropertyChanged(() => AutoCloseTimeSpan);
                    RaisePropertyChanged(() => MinAutoCloseTime);
                }
            }
        }

        /// <summary>
        /// The 5-second floor expressed in the current unit: Seconds gives 5, while Minutes gives
        /// 5/60 ≈ 0.083, which Convert.ToInt32 rounds to 0 and Math.Max lifts to 1.
        /// </summary>
        public int MinAutoCloseTime => Math.Max(Convert.ToInt32(AutoCloseTimeUnit == TimeUnit.Seconds ? MIN_AUTO_CLOSE_TIMESPAN.TotalSeconds : MIN_AUTO_CLOSE_TIMESPAN.TotalMinutes), 1);

        /// <summary>
        /// It has no DataMember, so it is recomputed from the stored count and unit rather than
        /// serialized.
        /// </summary>
        public TimeSpan AutoCloseTimeSpan => GetTimeSpan(AutoCloseTimeUnit, AutoCloseTime, MIN_AUTO_CLOSE_TIMESPAN);

        public static readonly TimeSpan MIN_AUTO_CLOSE_TIMESPAN = TimeSpan.FromSeconds(5.0);

        [DataMember]
        public ObservableCollection<SituationModel> SelectedEvents
        {
            get =>  _selectedEvents;
            set => Set(ref _selectedEvents, value);
        }

        [DataMember]
        public AutoCloseMode AutoCloseMode
        {
            get => _autoCloseMode;
            set => Set(ref _autoCloseMode, value);
        }

        public override TabModeType TabModeType => TabModeType.AlarmSequence;

        public override object Clone()
        {
            var clonedModel = new AlarmSequenceTabModeModel();
            CopyTo(clonedModel);
            return clonedModel;
        }

        public override void CopyTo(TabModeModel tabMode)
        {
            base.CopyTo(tabMode);

            if (tabMode is AlarmSequenceTabModeModel alarmSequenceModel)
            {
                alarmSequenceModel.EventsToIncludeMode = EventsToIncludeMode;
                alarmSequenceModel.DataSourcesToIncludeMode = DataSourcesToIncludeMode;
                alarmSequenceModel.AutoCloseTime = AutoCloseTime;
                alarmSequenceModel.AutoCloseTimeUnit = AutoCloseTimeUnit;
                alarmSequenceModel.AutoCloseMode = AutoCloseMode;
                // A new collection holding the same SituationModel references, so adding or
                // removing events on one model leaves the other's list unchanged.
                alarmSequenceModel.SelectedEvents = new ObservableCollection<SituationModel>(SelectedEvents);
                // The target's DataSources are reduced to the first entry for each ID, in order of
                // first appearance; for IDs A, B, A the result is A, B.
                alarmSequenceModel.DataSources = alarmSequenceModel.DataSources.GroupBy(ds => ds.ID).Select(d => d.First()).ToObservableCollection();
            }
        }

        /// <summary>
        /// When the other model is not an AlarmSequenceTabModeModel, the base result is returned
        /// unchanged.
        /// </summary>
        public override bool IsEquivalentTo(SequenceTabModeModel tabModeModel)
        {
            var result = base.IsEquivalentTo(tabModeModel);

            if (result)
            {
                if (tabModeModel is AlarmSequenceTabModeModel alarmSequenceModel)
                {
                    if (!(alarmSequenceModel.EventsToIncludeMode == EventsToIncludeMode && alarmSequenceModel.DataSourcesToIncludeMode == DataSourcesToIncludeMode && alarmSequenceModel.AutoCloseTime == AutoCloseTime && alarmSequenceModel.AutoCloseTimeUnit == AutoCloseTimeUnit && alarmSequenceModel.AutoCloseMode == AutoCloseMode))
                    {
                        return false;
                    }

                    // A null list on the other model matches only a null list here.
                    var selectedEvents = alarmSequenceModel.SelectedEvents?.ToList();
                    if (selectedEvents == null)
                    {
                        return SelectedEvents == null;
                    }

                    if (selectedEvents.Count != SelectedEvents.Count)
                    {
                        return false;
                    }

                    // Events are compared by Name in position order, so the same names in a
                    // different order are not equivalent.
                    for (var i = 0; i < selectedEvents.Count; i++)
                    {
                        if (selectedEvents[i].Name != SelectedEvents[i].Name)
                        {
                            return false;
                        }
                    }
                }
            }

            return result;
        }
    }
}
