/*
 * Shows alerts in a list and tells single clicks from double clicks on rows. A left press on a row
 * starts a WinForms timer that ticks every 100 ms; a second press before the system double-click
 * time marks a double click. When that time is reached, exactly one of AlertSingleClicked or
 * AlertDoubleClicked is raised with the last press's row and alert, and the state is reset.
 * Separately, each reset of the items makes the list select and expand the view model's pending
 * AutoExpandAlert, if it is recent and present.
 */
using Dranetia.Phoenix.Common.Extensions;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Alerts
{
    public partial class AlertsListView
    {
        /// <summary>
        /// Registered with no default value or change callback.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(AlertsListView));

        public event EventHandler<AlertClickEventArgs> AlertSingleClicked;
        public event EventHandler<AlertClickEventArgs> AlertDoubleClicked;

        /// <summary>
        /// Args of the most recent press on an alert row; null when nothing is pending.
        /// </summary>
        private AlertClickEventArgs _clickEventArgs;
        private bool _isDoubleClick;
        private bool _isFirstClick = true;
        private readonly System.Windows.Forms.Timer _doubleClickTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Elapsed time counted in 100 ms ticks rather than measured from a clock.
        /// </summary>
        private int _milliseconds;

        public AlertsListView()
        {
            InitializeComponent();

            // With a 500 ms double-click time, the decision is made on the fifth tick.
            _doubleClickTimer.Interval = 100;
            _doubleClickTimer.Tick += doubleClickTimer_Tick;

            ((INotifyCollectionChanged)PART_itemContainer.Items).CollectionChanged += AlertsListView_CollectionChanged;
        }

        private void AlertsListView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a Reset triggers auto-expansion; adds and removes are ignored.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // find alert to auto expand
                var viewModel = PART_itemContainer.DataContext as AlertsViewModel;
                if (viewModel?.AutoExpandAlert != null)
                {
                    // allow up to 2s between time expandable was detected and time list is ready to expand
                    if ((DateTime.UtcNow - viewModel.AutoExpandAlert.Timestamp).TotalSeconds <= 2)
                    {
                        var nextAlert = viewModel.AutoExpandAlert.Alert;
                        // The alert is expanded only if it is actually among the current items.
                        if (PART_itemContainer.Items.Contains(nextAlert))
                        {
                            PART_itemContainer.SelectedItem = nextAlert;
                            nextAlert.IsSingleItemExpanded = true;
                        }
                    }
                    // Cleared whether or not it was expanded, so a stale request never fires on a
                    // later reset.
                    viewModel.AutoExpandAlert = null;
                }
            }
        }

        private void doubleClickTimer_Tick(object sender, EventArgs e)
        {
            _milliseconds += 100;
            if (_milliseconds >= System.Windows.Forms.SystemInformation.DoubleClickTime)
            {
                _doubleClickTimer.Stop();
                if (_clickEventArgs != null)
                {
                    // The choice waits until the window ends, so a double click raises only the
                    // double-click event and never a single-click one too.
                    if (_isDoubleClick)
                    {
                        AlertDoubleClicked(this, _clickEventArgs);
                    }
                    else
                    {
                        AlertSingleClicked(this, _clickEventArgs);
                    }
                    _clickEventArgs = null;
                }
                ResetDoubleClickFields();
            }
        }

        private void ResetDoubleClickFields()
        {
            _doubleClickTimer.Stop();
            _isFirstClick = true;
            _isDoubleClick = false;
            _milliseconds = 0;
        }

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each press replaces the pending args, so the event reports the row of the last
            // press.
            _clickEventArgs = BuildAlertClickEventArgs(sender);
            if (_clickEventArgs != null)
            {
                if (_isFirstClick)
                {
                    _isFirstClick = false;
                    _doubleClickTimer.Start();
                }
                else
                {
                    // A later press within the window marks a double click; once set, further
                    // presses leave it set.
                    if (_milliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime)
                    {
                        _isDoubleClick = true;
                    }
                }
            }
            else
            {
                // A press outside an alert row cancels any pending click.
                ResetDoubleClickFields();
            }
        }

        /// <summary>
        /// Walks up the visual tree from the sender to its ListBoxItem; returns null unless both
        /// that item and an IAlert DataContext exist.
        /// </summary>
        private AlertClickEventArgs BuildAlertClickEventArgs(object sender)
        {
            var newArgs = new AlertClickEventArgs();

            newArgs.ListBoxItem =
                (sender as DependencyObject).FindVisualParent<ListBoxItem>();
            if (newArgs.ListBoxItem != null)
            {
                newArgs.Alert = newArgs.ListBoxItem.DataContext as IAlert;
                if (newArgs.Alert != null)
                {
                    return newArgs;
                }
            }
            return null;
        }

        public IEnumerable ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable; }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}
