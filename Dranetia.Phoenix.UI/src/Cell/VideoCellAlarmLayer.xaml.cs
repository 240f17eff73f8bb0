/*
 * Shows as many alarms from Alarms as fit in the control's height and publishes them through
 * AlarmsToDisplay. Changes to Alarms and to the control's size both go through
 * UpdateAlarmsToDisplayThrottled. That method updates at once for the first alarms and otherwise
 * defers the update through an action delayer. UpdateAlarmsToDisplay then picks the count and
 * replaces the shown list only when the alarm keys differ.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.UI.Cell.Alarms;

    /// <summary>
    /// Interaction logic for VideoCellAlarmLayer.xaml
    /// </summary>
    public partial class VideoCellAlarmLayer : UserControl
    {
        #region Members

        public static readonly DependencyProperty AlarmsProperty =
            DependencyProperty.Register(nameof(Alarms), typeof(IList<CellAlarmModel>),
                typeof(VideoCellAlarmLayer), new FrameworkPropertyMetadata(null, AlarmsPropertyChanged));

        public static readonly DependencyProperty AlarmsToDisplayProperty = DependencyProperty.Register(
            nameof(AlarmsToDisplay), typeof(IList<CellAlarmModel>), typeof(VideoCellAlarmLayer), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defers repeated update requests, created with a 1000 ms interval.
        /// </summary>
        private readonly IActionDelayer _updateAlarmsToDisplayActionDelayer =
            new ActionDelayer(TimeSpan.FromMilliseconds(1000), true, true);

        /// <summary>
        /// Height in device-independent units budgeted per alarm row when counting how many fit.
        /// </summary>
        private const int ALARM_HEIGHT = 38;

        /// <summary>
        /// Count used for the last list assigned; size changes that leave it unchanged skip the
        /// rebuild.
        /// </summary>
        private int _lastAlarmsToTake;

        #endregion

        #region Constructors

        public VideoCellAlarmLayer()
        {
            this.InitializeComponent();
            this.SizeChanged += VideoCellAlarmLayer_SizeChanged;
        }

        private void VideoCellAlarmLayer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateAlarmsToDisplayThrottled();
        }
        #endregion

        #region DependencyProperties

        private static void AlarmsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoCellAlarmLayer)
                ?.UpdateAlarmsToDisplayThrottled(true, e.NewValue as IList<CellAlarmModel>);
        }

        public IList<CellAlarmModel> Alarms
        {
            get { return (IList<CellAlarmModel>)this.GetValue(AlarmsProperty); }
            set { this.SetValue(AlarmsProperty, value); }
        }

        public IList<CellAlarmModel> AlarmsToDisplay
        {
            get { return (IList<CellAlarmModel>)this.GetValue(AlarmsToDisplayProperty); }
            set { this.SetValue(AlarmsToDisplayProperty, value); }
        }
        #endregion

        private void UpdateAlarmsToDisplayThrottled(bool alarmPropertyWasChanged = false, IList<CellAlarmModel> oldAlarms = null)
        {
            // Height and alarms are read now and captured, so a deferred update works with the
            // values from the time of this call.
            var availableHeight = this.ActualHeight;

            var alarms = this.Alarms;
            var count = alarms?.Count ?? 0;

            // When nothing is displayed yet and alarms exist, any pending deferred update is
            // stopped and the list is shown at once.
            if (this.AlarmsToDisplay == null &&
                count > 0)
            {
                this._updateAlarmsToDisplayActionDelayer.Stop();

                this.UpdateAlarmsToDisplay(alarms, oldAlarms, alarmPropertyWasChanged, availableHeight);
            }
            else
            {
                this._updateAlarmsToDisplayActionDelayer.Execute(() =>
                {
                    this.UpdateAlarmsToDisplay(alarms, oldAlarms, alarmPropertyWasChanged, availableHeight);
                });
            }
        }

        private void UpdateAlarmsToDisplay(IList<CellAlarmModel> alarms, IList<CellAlarmModel> oldAlarms, bool alarmPropertyWasChanged, double availableHeight)
        {
            // A zero height, as before layout, clears the display only when Alarms itself changed;
            // size-only changes keep the current list.
            if (availableHeight <= 0)
            {
                if (alarmPropertyWasChanged)
                {
                    this.AlarmsToDisplay = null;
                    this._lastAlarmsToTake = 0;
                }

                return;
            }

            if (alarms == null)
            {
                this.AlarmsToDisplay = null;
                return;
            }

            // Rounds half away from zero with a floor of one: 100 / 38 ≈ 2.63 gives 3, 57 / 38 =
            // 1.5 gives 2, and 10 / 38 ≈ 0.26 gives 0, raised to 1.
            var numberOfAlarmsToTake = Math.Max(1, Convert.ToInt32(Math.Round(availableHeight / ALARM_HEIGHT, MidpointRounding.AwayFromZero)));
            if (alarmPropertyWasChanged || numberOfAlarmsToTake != this._lastAlarmsToTake)
            {
                var alarmsToShow = alarms.Take(numberOfAlarmsToTake).ToList();
                // _lastAlarmsToTake is updated only when the shown list is actually replaced.
                if (!this.IsEquivalent(this.AlarmsToDisplay, alarmsToShow))
                {
                    this.AlarmsToDisplay = alarmsToShow;
                    this._lastAlarmsToTake = numberOfAlarmsToTake;
                }
            }
        }

        private bool IsEquivalent(IList<CellAlarmModel> currentList, List<CellAlarmModel> newList)
        {
            var currentCount = currentList?.Count ?? 0;
            var newCount = newList?.Count ?? 0;
            // Two empty lists count as different, so an empty result is still assigned; otherwise
            // lists match when their keys match in order.
            if (currentCount != newCount || newCount == 0)
            {
                return false;
            }

            for (var i = 0; i <= currentList.Count - 1; i++)
            {
                var oldModel = currentList[i];
                var newModel = newList[i];

                if (!string.Equals(oldModel.Key, newModel.Key))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
