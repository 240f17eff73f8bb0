using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Prime.SourceList;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Model for the Sequence tab mode type.
    /// </summary>
    [DataContract]
    public class SequenceTabModeModel : TabModeModel, ICloneable
    {
        /// <summary>
        /// The shortest time span allowed for the dwell time when the replacement method is Replace.
        /// </summary>
        public static readonly TimeSpan MIN_DWELL_TIMESPAN_ONE = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The shortest time span allowed for the dwell time for the other replacement methods.
        /// </summary>
        public static readonly TimeSpan MIN_DWELL_TIMESPAN_FULL = TimeSpan.FromSeconds(10);

        /// <summary>
        /// 15 in whatever unit DwellTimeUnit holds.
        /// </summary>
        private int _dwellTime = 15;

        public SequenceTabModeModel()
        {
            DataSources = new ObservableCollection<IxmeriaDataSourceModel>();
            IsManualZIndexEnabled = true;
        }

        /// <summary>
        /// Gets or sets the dwell time.
        /// </summary>
        [DataMember]
        [Range(1, 2147483647)]
        public int DwellTime
        {
            get { return _dwellTime; }
            set
            {
                // Values below 1 are clamped rather than rejected.
                if (value < 1)
                {
                    value = 1;
                }

                // DwellTimeSpan is derived from DwellTime, so its binding is refreshed as well.
                if (this.Set(ref _dwellTime, value))
                {
                    RaisePropertyChanged(() => DwellTimeSpan);
                }
            }
        }

        /// <summary>
        /// Gets the minimum allowed dwell time span, based on the replacement method.
        /// </summary>
        /// <remarks>The minimum allowed dwell time is MIN_DWELL_TIMESPAN_ONE for the default replacement method,
        /// otherwise, it is MIN_DWELL_TIMESPAN_FULL. </remarks>
        private TimeSpan MinDwellTimeSpan
        {
            get
            {
                // Only the default enum value of ReplacementMethodType gets the 5-second minimum.
                // Every other value gets 10 seconds.
                return (ReplacementMethod != default(ReplacementMethodType))
                    ? MIN_DWELL_TIMESPAN_FULL
                    : MIN_DWELL_TIMESPAN_ONE;
            }
        }

        /// <summary>
        /// Gets the min dwell time allowed, based on the dwell time unit.
        /// This currently isn't persisted nor validated against. Instead, this should be provided to the UI and users
        /// to convey the minimum dwell time.
        /// </summary>
        public int MinDwellTime
        {
            get
            {
                // Example: with Minutes, 5 s gives TotalMinutes of about 0.083. Convert.ToInt32
                // rounds that to 0, and the clamp below raises it to 1. With Seconds it gives 5 or
                // 10.
                TimeSpan span = this.MinDwellTimeSpan;
                int output;

                switch (DwellTimeUnit)
                {
                    case TimeUnit.Seconds:
                        output = Convert.ToInt32(span.TotalSeconds);
                        break;
                    case TimeUnit.Minutes:
                    // Any unit other than Seconds is counted in minutes here, while GetTimeSpan
                    // throws for units other than Seconds and Minutes.
                    default:
                        output = Convert.ToInt32(span.TotalMinutes);
                        break;
                }

                if (output < 1)
                {
                    output = 1;
                }

                return output;
            }
        }

        private TimeUnit _dwellTimeUnit;
        
        /// <summary>
        /// Gets or sets the dwell time unit.
        /// </summary>
        [DataMember]
        public TimeUnit DwellTimeUnit
        {
            get { return _dwellTimeUnit; }
            set
            {
                if (this.Set(ref _dwellTimeUnit, value))
                {
                    RaisePropertyChanged(() => DwellTimeSpan);
                    RaisePropertyChanged(() => MinDwellTime);
                }
            }
        }

        /// <summary>
        /// Gets the dwell time as a TimeSpan.
        /// </summary>
        public TimeSpan DwellTimeSpan
        {
            // Never shorter than the minimum. For example, 3 Seconds under the default replacement
            // method gives 5 s, and 1 Minute gives 60 s.
            get { return GetTimeSpan(DwellTimeUnit, DwellTime, MinDwellTimeSpan); }
        }

        /// <summary>
        /// Converts the DwellTime and DwellTimeUnit to an amount of time (span). If the span
        /// calculated is less than the min span specified, that min span is used.
        /// </summary>
        /// <param name="timeUnit">The dwell time unit.</param>
        /// <param name="time">The dwell time.</param>
        /// <param name="minTimeSpan">The minimum time span to return.</param>
        /// <returns>The correct time span based on the DwellTimeUnit and DwellTime.</returns>
        protected TimeSpan GetTimeSpan(TimeUnit timeUnit, int time, TimeSpan minTimeSpan)
        {
            TimeSpan output;

            switch (timeUnit)
            {
                case TimeUnit.Seconds:
                    output = TimeSpan.FromSeconds(time);
                    break;
                case TimeUnit.Minutes:
                    output = TimeSpan.FromMinutes(time);
                    break;
                default:
                    // The exception passes straight out of the DwellTimeSpan getter.
                    throw new ArgumentException(string.Format("The TimeUnit \"{0}\" is not supported.", timeUnit));
            }

            return (output < minTimeSpan) ? minTimeSpan : output;
        }

        private ReplacementMethodType _replacementMethod;

        /// <summary>
        /// Gets or sets the replacement method.
        /// </summary>
        [DataMember]
        public ReplacementMethodType ReplacementMethod
        {
            get { return _replacementMethod; }
            set
            {
                if (this.Set(ref _replacementMethod, value))
                {
                    RaisePropertyChanged(() => MinDwellTime);
                }
            }
        }

        /// <summary>
        /// Copies the configuration settings from this tab mode to another.
        /// </summary>
        /// <param name="tabMode"></param>
        public override void CopyTo(TabModeModel tabMode)
        {
            if (tabMode != null)
            {
                // The base settings are copied first, then the sequence-specific ones.
                base.CopyTo(tabMode);

                var sequenceTab = tabMode as SequenceTabModeModel;

                if (sequenceTab != null)
                {
                    sequenceTab.DwellTime = this.DwellTime;
                    sequenceTab.DwellTimeUnit = this.DwellTimeUnit;
                    // The target gets its own collection, but the data source objects in it are
                    // shared. DataSources must not be null here.
                    sequenceTab.DataSources = new ObservableCollection<IxmeriaDataSourceModel>(DataSources);
                    sequenceTab.ReplacementMethod = this.ReplacementMethod;
                }
            }
        }

        private ObservableCollection<IxmeriaDataSourceModel> _dataSources;

        /// <summary>
        /// Gets or sets the data sources that are added in  Workspaces&#8212;<see cref="TabModeType.LiveSequence"/>.
        /// </summary>
        [DataMember]
        public ObservableCollection<IxmeriaDataSourceModel> DataSources
        {
            get { return _dataSources; }
            set { this.Set(ref _dataSources, value); }
        }

        public override bool IsSidePanelVisible
        {
            get { return true; }
        }

        public override TabModeType TabModeType
        {
            get { return TabModeType.LiveSequence; }
        }

        /// <summary>
        /// Clones this tab mode.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Clone relies on CopyTo, so any new setting has to be copied there too.
            var newTab = new SequenceTabModeModel();

            this.CopyTo(newTab);

            return newTab;
        }

        /// <summary>
        /// Compares configuration parameters that are unique to a sequence tab (excludes TabModeID, SidePanelExpanded)
        /// </summary>
        /// <param name="tabModeModel">Tab mode to compare.</param>
        /// <returns>True if passed in tabModeModel is a match, otherwise false.</returns>
        public virtual bool IsEquivalentTo(SequenceTabModeModel tabModeModel)
        {
            if (tabModeModel == null)
            {
                return false;
            }

            if (tabModeModel == this)
            {
                return true;
            }

            // TabModeID and side panel state are ignored. Both DataSources collections must be
            // non-null.
            if (tabModeModel.DwellTime != this.DwellTime
                || tabModeModel.ReplacementMethod != this.ReplacementMethod
                || tabModeModel.DwellTimeUnit != this.DwellTimeUnit
                || tabModeModel.DataSources.Count != this.DataSources.Count)
            {
                return false;
            }
            
            // IDs are compared by position, so the same sources in a different order count as
            // different.
            for (int i = 0; i < tabModeModel.DataSources.Count; i++)
            {
                if (tabModeModel.DataSources[i].ID != DataSources[i].ID)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
