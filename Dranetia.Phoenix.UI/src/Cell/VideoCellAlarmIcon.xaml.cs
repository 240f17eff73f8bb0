/*
 * Drives the expanded state of a cell's alarm icon. The state is stored as IsExpanded on the
 * CellAlarmModel in the DataContext, not in the control. When the alert's situation settings ask
 * to keep the icon expanded, every entry point forces it open and stops any timed collapse; Loaded
 * and each DataContext change reapply this. Otherwise, NewAlarmAdded opens the icon for three
 * seconds, and ExpandIcon or CollapseIcon cancel that timer and set the state directly.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell.Alarms;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class VideoCellAlarmIcon : UserControl
    {
        private static TimeSpan DELAYED_COLLAPSE_TIMESPAN = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Source of the running timed collapse, or null when none runs. A new run replaces it, and
        /// a run clears it on exit only if the field still holds its own source.
        /// </summary>
        private CancellationTokenSource _expandThenCollapseCts;

        public VideoCellAlarmIcon()
        {
            InitializeComponent();
            this.DataContextChanged += VideoCellAlarmIcon_DataContextChanged;
            this.Loaded += VideoCellAlarmIcon_Loaded;
        }

        private void VideoCellAlarmIcon_Loaded(object sender, RoutedEventArgs e)
        {
            HandleKeepExpanded();
        }

        private void VideoCellAlarmIcon_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            HandleKeepExpanded();
        }

        /// <summary>
        /// Returns true when the icon is pinned open, so callers skip their own change. It acts
        /// only when needed: an icon that is already expanded with no timer is left alone.
        /// </summary>
        private bool HandleKeepExpanded()
        {
            if (KeepExpanded)
            {
                if (!IsExpanded || _expandThenCollapseCts != null)
                {
                    CancelExpandThenCollapseIfRunning();                    
                    SetIsExpanded(true);
                }

                return true;
            }

            return false;
        }

        public void ExpandIcon()
        {
            if (HandleKeepExpanded())
                return;

            CancelExpandThenCollapseIfRunning();

            if (!IsExpanded)
                SetIsExpanded(true);
        }

        public void CollapseIcon()
        {
            if (HandleKeepExpanded())
                return;

            CancelExpandThenCollapseIfRunning();

            if (IsExpanded)
                SetIsExpanded(false);
        }

        private void CancelExpandThenCollapseIfRunning()
        {
            // Cancel may throw from registered callbacks or on a disposed source. Such errors are
            // logged, not passed on.
            try
            { _expandThenCollapseCts?.Cancel(); }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private async Task ExpandThenCollapseIcon(TimeSpan delay)
        {
            if (HandleKeepExpanded())
                return;

            CancelExpandThenCollapseIfRunning();

            // Each run has its own source, and the field points at the newest. An older run's
            // finally can therefore tell that it was replaced.
            var cts = new CancellationTokenSource();
            _expandThenCollapseCts = cts;

            SetIsExpanded(true);

            try
            {
                await Task.Delay(delay, cts.Token);
            }
            catch (TaskCanceledException)
            {
                // no-op
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                // A cancelled wait means another call took over the state, so only an uncancelled
                // wait collapses the icon. Example: alarms at 0 s and 1 s cancel the first wait,
                // the icon stays open, and the second run collapses it at 4 s.
                if (!cts.IsCancellationRequested)
                    SetIsExpanded(false);

                cts.Dispose();

                // Clearing only its own source keeps a newer run's timer reachable for
                // cancellation.
                if (_expandThenCollapseCts == cts)
                    _expandThenCollapseCts = null;
            }
        }

        public void NewAlarmAdded()
        {
            if (HandleKeepExpanded())
                return;

            ExpandThenCollapseIcon(DELAYED_COLLAPSE_TIMESPAN).RunAsync();
        }

        private CellAlarmModel CellAlarm => DataContext as CellAlarmModel;

        private IAlert Alert => CellAlarm?.Alert;

        /// <summary>
        /// A null anywhere along the chain counts as not pinned.
        /// </summary>
        private bool KeepExpanded => Alert?.SituationTypeSettings?.KeepAlarmIconExpanded == true;

        private void SetIsExpanded(bool newValue)
        {
            // With no CellAlarmModel in the DataContext the change is dropped, and IsExpanded then
            // reads false.
            if (CellAlarm != null)
                CellAlarm.IsExpanded = newValue;
        }

        private bool IsExpanded => CellAlarm?.IsExpanded == true;
    }
}
