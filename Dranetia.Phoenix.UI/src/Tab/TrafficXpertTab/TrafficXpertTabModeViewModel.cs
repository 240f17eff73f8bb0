/*
 * Gives the view the fixed choices for the view-last and auto-reset minute pickers. It also holds
 * a start time and an elapsed time that bindings can update, and a typed view of the tab mode
 * model passed to the base class.
 */
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab.TabMode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab
{
    public class TrafficXpertTabModeViewModel : TabModeViewModel
    {
        public TrafficXpertTabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory,
            TrafficXpertTabModeModel tabMode, TabViewModel parentTabViewModel)
            : base(securityManager, schedulerFactory, tabMode, parentTabViewModel)
        {
        }

        #region Data Bound Properties

        /// <summary>
        /// Minute values for the view-last picker, in display order. The hour entries come to 60
        /// and 180, and the trailing 0 is a separate choice.
        /// </summary>
        private static readonly ReadOnlyCollection<int> VIEW_LAST_MINUTES_LIST = new ReadOnlyCollection<int>(new List<int> { 5, 10, 15, 30, Convert.ToInt32(TimeSpan.FromHours(1).TotalMinutes), Convert.ToInt32(TimeSpan.FromHours(3).TotalMinutes), 0 });

        public ReadOnlyCollection<int> ViewLastMinutesList => VIEW_LAST_MINUTES_LIST;

        /// <summary>
        /// Auto-reset choices in minutes. The hour and day entries come to 60, 120, 1440, 10080 and
        /// 43200, and unlike the view-last list there is no 0 entry.
        /// </summary>
        private static readonly ReadOnlyCollection<int> AUTO_RESET_MINUTES_LIST = new ReadOnlyCollection<int>(new List<int>
                    {
                        5,
                        10,
                        15,
                        30,
                        Convert.ToInt32(TimeSpan.FromHours(1).TotalMinutes),
                        Convert.ToInt32(TimeSpan.FromHours(2).TotalMinutes),
                        Convert.ToInt32(TimeSpan.FromHours(24).TotalMinutes),
                        Convert.ToInt32(TimeSpan.FromDays(7).TotalMinutes),
                        Convert.ToInt32(TimeSpan.FromDays(30).TotalMinutes),
                    });

        public ReadOnlyCollection<int> AutoResetMinutesList => AUTO_RESET_MINUTES_LIST;
        #endregion

        #region Time Properties
        /// <summary>
        /// Starts as the UTC time at construction, so its Kind is Utc.
        /// </summary>
        private DateTime _startTime = DateTime.UtcNow;
        public DateTime StartTime
        {
            get => _startTime;

            set => Set(ref _startTime, value);
        }

        private TimeSpan _totalTime = TimeSpan.Zero;
        public TimeSpan TotalTime
        {
            get => _totalTime;
            set => Set(ref _totalTime, value);
        }
        #endregion

        /// <summary>
        /// Null when the base TabMode is not a TrafficXpertTabModeModel.
        /// </summary>
        public TrafficXpertTabModeModel TrafficXpertTabMode =>
            TabMode as TrafficXpertTabModeModel;

        protected override void OnTabModeChanged(TabModeModel oldTabMode, TabModeModel newTabMode)
        {
            base.OnTabModeChanged(oldTabMode, newTabMode);
        }
    }
}
