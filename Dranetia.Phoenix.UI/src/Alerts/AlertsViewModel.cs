using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom.Messages;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// This drives the alert list in two states: expanded shows the whole filtered, sorted view,
    /// and collapsed shows only the first alert of that view.
    /// </summary>
    public class AlertsViewModel : SeViewModelBase
    {
        #region Fields
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IAlertsManager _alertsManager;
        private readonly IWorkspaceManager _workspaceManager;

        private bool _expanded = false;
        private bool _mouseOver;
        private AlertsViewMode _viewMode;

        private ListCollectionView _expandedItemsView;
        private AutoExpandAlertModel _autoExpandAlert = null;

        private bool _isAcknowledgeAllInProgress = false;

        private IEnumerable _visibleItemsView;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertsViewModel" /> class.
        /// </summary>
        public AlertsViewModel(IAlertsManager alertsManager, IGlobalWindowManager globalWindowManager, IWorkspaceManager workspaceManager)
        {
            _alertsManager     = alertsManager;
            _globalWindowManager = globalWindowManager;
            _workspaceManager = workspaceManager;

            // This subscription is never removed here, so the alerts manager keeps this view model
            // alive for as long as the manager lives.
            _alertsManager.AlertsProcessed += AlertsProcessed;

            SnoozeCommand 			= new RelayCommand<object[]>(ExecuteSnoozeCommand);
            SuppressCommand           = new RelayCommand<IAlert>(ExecuteSuppressCommand);
            UnsuppressCommand         = new RelayCommand<IAlert>(ExecuteUnsuppressCommand);
            AcknowledgeCommand        = new RelayCommand<IAlert>(ExecuteAcknowledgeCommand);
            AcknowledgeAllCommand     = new AsyncDelegateCommand(ExecuteAcknowledgeAllCommand, CanExecuteAcknowledgeAllCommand);
            DismissCommand            = new RelayCommand<IAlert>(ExecuteDismissCommand);
            DismissAllCommand         = new RelayCommand(ExecuteDismissAllCommand);
            ShowAllCommand            = new RelayCommand(ExecuteShowAllCommand);
            EventsLogCommand          = new RelayCommand(ExecuteEventsLogCommand);
            AlertSingleClickedCommand = new RelayCommand<AlertClickEventArgs>(ExecuteAlertSingleClickedCommand);
            AlertDoubleClickedCommand = new RelayCommand<AlertClickEventArgs>(ExecuteAlertDoubleClickedCommand);
            MouseEnterCommand         = new RelayCommand<MouseEventArgs>(ExecuteMouseEnterCommand);
            MouseLeaveCommand         = new RelayCommand<MouseEventArgs>(ExecuteMouseLeaveCommand);

            // The registration lets a change of sort preference rebuild the view, because sort
            // descriptions are fixed when the view is created.
            Messenger.Default.Register<UserPreferenceChangedMessage>(this, UserPreferencesChangedHandler);

            // This sets VisibleItemsView to the single-item list, since IsExpanded starts false.
            UpdateVisibleItemsView();
        }
        #endregion
        private void AlertsProcessed(object sender, AlertsProcessedEventArgs e)
        {
            // Live sorting and filtering do not react to snooze changes, so the filter is re-run
            // by hand when a snooze changes.
            if(e.WasAlertSnoozeChanged && ExpandedItemsView != null)
            {
                ExpandedItemsView.Refresh();
            }

            // The single-item list is a copy and has to be resynced, because it holds only the
            // current first alert of the expanded view.
            if (!IsExpanded)
            {
                UpdateSingleItemsView();
            }
        }

        public ObservableCollection<IAlert> SingleItemsView { get; } = new ObservableCollection<IAlert>();

        private void UpdateSingleItemsView()
        {
            // if we're expanded, single item view must be clear
            if (IsExpanded)
            {
                if (SingleItemsView.Any())
                {
                    SingleItemsView.Clear();
                }
            }
            // if we're mini, need to check if we should show an active alert
            else if (ActiveAlert != null)
            {
                // if active alert needs to be shown, add it.  Else do nothing
                if (!SingleItemsView.Contains(ActiveAlert))
                {
                    SingleItemsView.Clear();
                    SingleItemsView.Add(ActiveAlert);
                }
            }
            // mini view with no active alert, clear single item view if needed
            else if (SingleItemsView.Any())
            {
                SingleItemsView.Clear();
            }
        }
        #region Properties
        /// <summary>
        /// Provides a way to get the command to handle acknowledging an alert.
        /// </summary>
        public RelayCommand<IAlert> AcknowledgeCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle acknowledging all alerts.
        /// </summary>
        public IAsyncCommand AcknowledgeAllCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to launch the current alert's associated source video.
        /// </summary>
        public RelayCommand<AlertClickEventArgs> AlertDoubleClickedCommand { get; private set; }

        /// <summary>
        /// Gets the command that is executed when the user single clicks on an alert item
        /// </summary>
        public RelayCommand<AlertClickEventArgs> AlertSingleClickedCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the alerts service.
        /// </summary>
        public IAlertsManager AlertsManager
        {
            get
            {
                return _alertsManager;
            }
        }

        /// <summary>
        /// Provides a way to get the command to handle dismissing all alerts.
        /// </summary>
        public RelayCommand DismissAllCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle dismissing an alert.
        /// </summary>
        public RelayCommand<IAlert> DismissCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to launch the events log.
        /// </summary>
        public RelayCommand EventsLogCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the status of the alert view's expanded property.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                // Both lists are resynced only on a real change, so setting the same value twice
                // is cheap.
                if (Set(ref _expanded, value))
                {
                    UpdateSingleItemsView();
                    UpdateVisibleItemsView();
                }
            }
        }

        private void UpdateVisibleItemsView()
        {
            // The cast is needed because the two branches have different types, ListCollectionView
            // and ObservableCollection.
            VisibleItemsView = 
                IsExpanded ? 
                    (IEnumerable)ExpandedItemsView :
                    SingleItemsView;
        }

        /// <summary>
        /// Gets the command that is executed when the mouse enters the <see cref="AlertsView"/> control
        /// </summary>
        public RelayCommand<MouseEventArgs> MouseEnterCommand { get; private set; }

        /// <summary>
        /// Gets the command that is executed when the mouse leaves the <see cref="AlertsView"/> control.
        /// </summary>
        public RelayCommand<MouseEventArgs> MouseLeaveCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle showing all alerts.
        /// </summary>
        public RelayCommand ShowAllCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle snoozing an alert for a given length of time.
        /// </summary>
        public RelayCommand<object[]> SnoozeCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle suppressing an alert.
        /// </summary>
        public RelayCommand<IAlert> SuppressCommand { get; private set; }

        /// <summary>
        /// Provides a way to get the command to handle clearing suppression for an alert.
        /// </summary>
        public RelayCommand<IAlert> UnsuppressCommand { get; private set; }

        /// <summary>
        /// Gets or sets the current mode used to view alerts.
        /// </summary>
        public AlertsViewMode ViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                // The mode is stored before the early return, so a later rebuild will use it even
                // when this one is skipped.
                _viewMode = value;

                // The rebuild is skipped while the mouse is over a collapsed banner showing an
                // alert, so the alert under the cursor is not swapped out.
                if(_mouseOver && !IsExpanded && ActiveAlert != null)
                {
                    return;
                }

                ExpandedItemsView = CreateView();

                if( _viewMode == AlertsViewMode.WINDOW_FOOTER )
                {
                    // The footer always shows the full list; setting IsExpanded also swaps
                    // VisibleItemsView and clears the single-item list.
                    IsExpanded = true;
                }

                // Notification is raised only after ExpandedItemsView has been rebuilt, so
                // bindings read the new view.
                NotifyPropertyChanged(nameof(ViewMode));
                UpdateSingleItemsView();
            }
        }

        public IEnumerable VisibleItemsView
        {
            get
            {
                return _visibleItemsView;
            }

            set
            {
                Set( ref _visibleItemsView, value);
            }
        }

        public IAlert ActiveAlert
        {
            // This is the first alert in sort and filter order; it is null when the view is empty.
            // Reading it also creates the view if it does not exist yet.
            get
            {
                return ExpandedItemsView.Cast<IAlert>().FirstOrDefault();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a width sorted collection view of the current user's alerts.
        /// </summary>
        /// <returns>A sorted ListCollectionView of alerts.</returns>
        private ListCollectionView CreateView()
        {
            // Each call builds a new view over the manager's live collection, and callers replace
            // ExpandedItemsView with it.
            ListCollectionView filteringView = new ListCollectionView(AlertsManager.Alerts);
            
            ISerPhxUserPreferences prefs = _workspaceManager?.UserPreferences;
            if (prefs != null && prefs.AlertSortType == AlertSortType.Severity)
            {
                // Severity, when chosen, is the primary sort key and timestamp breaks ties, so
                // newest comes first within each severity.
                filteringView.SortDescriptions.Add(new SortDescription(nameof(IAlert.Severity), ListSortDirection.Ascending));
            }

            filteringView.SortDescriptions.Add(new SortDescription(nameof(IAlert.Timestamp), ListSortDirection.Descending));
            // With live sorting, alerts whose sort properties change are re-sorted without
            // rebuilding the view; filters are not live.
            filteringView.IsLiveSorting = true;
            
            switch(ViewMode)
            {
                case AlertsViewMode.WINDOW_FOOTER:
                    filteringView.Filter = item => 
                    {
                        var alert = (IAlert)item;
                        return alert.NeedsAcknowledgement &&
                               alert.Acknowledgeable;
                    };
                    break;
                case AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW:
                    filteringView.Filter = item => 
                    {
                        var alert = (IAlert)item;
                        
                        return
                            alert.NeedsAcknowledgement &&
                            alert.Acknowledgeable &&
                            !alert.IsSnoozed &&
                            !alert.IsSuppressed &&
                            alert.PopupBanner;
                    };
                    break;
                case AlertsViewMode.DISMISSABLE_BANNER_WINDOW:
                    filteringView.Filter = item => 
                    {
                        var alert = (IAlert)item;
                        return !alert.NeedsAcknowledgement &&
                                alert.PopupBanner;
                    };
                    break;
                // Any other mode leaves the view unfiltered.
                default:
                    break;
            }
            return filteringView;
        }

        /// <summary>
        /// Provides the handler for acknowledging an alert.
        /// </summary>
        /// <param name="model">The alert to acknowledge.</param>
        private async void ExecuteAcknowledgeCommand(IAlert model)
        {
            // The index is taken before the awaited call, because acknowledging may remove the
            // alert from the filtered view.
            var indexCurrent = ExpandedItemsView.IndexOf(model);
            if (await _alertsManager.Acknowledge(model))
            {
                SetAutoExpandAlert(model, indexCurrent);
            }
        }

        private void SetAutoExpandAlert(IAlert currentAlert, int indexCurrent)
        {
            // Auto-expand is cleared when the alert was not in the view or nothing else is left in
            // it.
            if (indexCurrent < 0 || ExpandedItemsView.Count <= 1)
            {
                AutoExpandAlert = null;
                return;
            }

            bool validNewIndex = false;
            // The item after the acknowledged one is preferred, and the one before it is the
            // fallback; for example, index 2 of 3 in a 3-item view moves to index 1. The count
            // here is taken after the action, so the item at that index may already have shifted.
            int indexRequest = indexCurrent + 1;
            if (indexRequest >= 0 && indexRequest <= ExpandedItemsView.Count - 1)
            {
                validNewIndex = true;
            }
            else
            {
                indexRequest = indexCurrent - 1;
                if (indexRequest >= 0 && indexRequest <= ExpandedItemsView.Count - 1)
                {
                    validNewIndex = true;
                }
            }
                
            if (validNewIndex)
            {
                var requestedAlert = ExpandedItemsView.GetItemAt(indexRequest) as IAlert;
                // Only an alert that can expand is chosen; otherwise the request is cleared.
                if (requestedAlert != null && requestedAlert.CanExpand)
                {
                    AutoExpandAlert = new AutoExpandAlertModel(requestedAlert);
                    return;
                }
            }

            AutoExpandAlert = null;
        }

        private bool CanExecuteAcknowledgeAllCommand()
        {
            return !IsAcknowledgeAllInProgress;
        }

        /// <summary>
        /// Provides the handler for acknowledging all displayed alerts.
        /// </summary>
        private async Task ExecuteAcknowledgeAllCommand()
        {
            if (ConfirmAcknowledgeAll())
            {
                // The command stays disabled while the call runs, and the finally block re-enables
                // it even if AcknowledgeAll throws.
                IsAcknowledgeAllInProgress = true;
                try
                {
                    await _alertsManager.AcknowledgeAll();
                }
                finally
                {
                    IsAcknowledgeAllInProgress = false;
                }
            }
        }

        /// <summary>
        /// Displays a confirmation dialog to the user for Acknowledge All
        /// </summary>
        /// <returns>True user pressed confirmation button, otherwise false.</returns>
        protected bool ConfirmAcknowledgeAll()
        {
            var confirmDialog = new ConfirmationDialogViewModel(PhoenixStrings.AcknowledgeAllAlertsDialogTitle, PhoenixStrings.AcknowledgeAllAlertsDialogText, new DialogButtonModel[]
            {
                new DialogButtonCancel(),
                new DialogButtonDefault()
            });

            //currently not parenting alert banner because confirm dialog will not display
            return _globalWindowManager.ShowConfirmationDialog(confirmDialog).GetValueOrDefault();
        }

        /// <summary>
        /// Provides the handler for launching a video associated with an alert.
        /// </summary>
        /// <param name="args">The alert click information.</param>
        private void ExecuteAlertDoubleClickedCommand(AlertClickEventArgs args)
        {
            _alertsManager.LaunchAssociatedVideo(args.Alert);
        }

        /// <summary>
        /// Executes the processing for an alert's single click
        /// </summary>
        private void ExecuteAlertSingleClickedCommand(AlertClickEventArgs args)
        {
            var alert = args.Alert;
            // A click that would collapse an item expanded by the view itself is ignored; only
            // expansion that came from a single click is toggled.
            if (!alert.CanExpand)
                return;

            if(alert.IsViewExpanded && !alert.IsSingleItemExpanded)
                return;

            alert.IsSingleItemExpanded = !alert.IsSingleItemExpanded;
        }

        /// <summary>
        /// Provides the handler for dismissing all alerts.
        /// </summary>
        private void ExecuteDismissAllCommand()
        {
            if (ConfirmDismissAll())
            {
                _alertsManager.DismissAll();
            }
        }

        /// <summary>
        /// Displays a confirmation dialog to the user for Dismiss All
        /// </summary>
        /// <returns>True user pressed confirmation button, otherwise false.</returns>
        protected bool ConfirmDismissAll()
        {
            var confirmDialog = new ConfirmationDialogViewModel(PhoenixStrings.DismissAllAlertsDialogTitle, PhoenixStrings.DismissAllAlertsDialogText, new DialogButtonModel[]
            {
                new DialogButtonCancel(),
                new DialogButtonDefault()
            });

            //currently not parenting alert banner because confirm dialog will not display
            return _globalWindowManager.ShowConfirmationDialog(confirmDialog).GetValueOrDefault();
        }


        /// <summary>
        /// Provides the handler for dismissing an alert.
        /// </summary>
        /// <param name="model">The alert to dismiss.</param>
        private void ExecuteDismissCommand(IAlert model)
        {
            if(model != null)
            {
                _alertsManager.Dismiss(model);
            }
        }

        /// <summary>
        /// Provides a handler for showing the event log.
        /// </summary>
        private void ExecuteEventsLogCommand()
        {
            _alertsManager.LaunchEventLog();
        }

        /// <summary>
        /// Handles the Mouse Enter Command.
        /// </summary>
        /// <param name="obj">The event args.</param>
        private void ExecuteMouseEnterCommand(MouseEventArgs obj)
        {
            _mouseOver = true;
            Log.Debug($"{nameof(_mouseOver)} = true");
        }

        /// <summary>
        /// Handles the Mouse Leave Command.
        /// </summary>
        /// <param name="obj">The event args.</param>
        private void ExecuteMouseLeaveCommand(MouseEventArgs obj)
        {
            _mouseOver = false;
            Log.Debug($"{nameof(_mouseOver)} = false");
        }

        /// <summary>
        /// Provides a handler for toggling the view's expanded property.
        /// </summary>
        private void ExecuteShowAllCommand()
        {
            IsExpanded = !IsExpanded;
        }

        /// <summary>
        /// Provides a handler for snoozing an alert for a given length of time.
        /// </summary>
        /// <param name="parameters">Index 0 is the alert, while index 1 is the length of time.</param>
        private void ExecuteSnoozeCommand(object[] parameters)
        {
            // The snooze arguments arrive as an untyped array from the binding; a wrong shape
            // throws instead of being ignored.
            if (parameters.Length != 2 ||
                !(parameters[0] is IAlert) ||
                !(parameters[1] is SnoozeInterval))
            {
                throw new ArgumentException("The must be 2 parameters, first one being type IAlert, and second one being type SnoozeInterval.");
            }

            var time = (SnoozeInterval)parameters[1];
            IAlert alert = (IAlert)parameters[0];

            // The index is captured before snoozing, which may drop the alert from the filtered
            // view.
            var indexCurrent = ExpandedItemsView.IndexOf(alert);
            _alertsManager.Snooze(alert, time.Value);
            SetAutoExpandAlert(alert, indexCurrent);
        }

        /// <summary>
        /// Provides a handler for suppressing an alert.
        /// </summary>
        /// <param name="alert">The alert to suppress.</param>
        private async void ExecuteSuppressCommand(IAlert alert)
        {
            var indexCurrent = ExpandedItemsView.IndexOf(alert);
            if (await _alertsManager.Suppress(alert))
            {
                SetAutoExpandAlert(alert, indexCurrent);
            }
        }

        /// <summary>
        /// Provides a handler for unsuppressing an alert.
        /// </summary>
        /// <param name="alert">The alert to clear its suppression.</param>
        private void ExecuteUnsuppressCommand(IAlert alert)
        {
            _alertsManager.Unsuppress(alert);
        }

        public ListCollectionView ExpandedItemsView
        {
            get
            {
                // The view is created lazily, so ActiveAlert and the constructor can read it
                // before any ViewMode has been set.
                return _expandedItemsView ?? (_expandedItemsView = CreateView());
            }
            set
            {
                Set(ref _expandedItemsView, value);
            }
        }


        public AutoExpandAlertModel AutoExpandAlert
        {
            get
            {
                return _autoExpandAlert;
            }

            set
            {
                Set( ref _autoExpandAlert, value );
            }
        }

        /// <summary>
        /// Gets a value indicating whether the EventViewer Plugin is active.
        /// </summary>
        public bool IsEventViewerPluginAvailable
        {
            get
            {
                return AlertsManager?.IsEventViewerPluginAvailable() ?? false;
            }
        }

        public bool IsAcknowledgeAllInProgress
        {
            get
            {
                return _isAcknowledgeAllInProgress;
            }

            set
            {
                if (Set(ref _isAcknowledgeAllInProgress, value))
                {
                    // Without this notification, WPF would keep the button state it had before the
                    // change.
                    AcknowledgeAllCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void UserPreferencesChangedHandler(UserPreferenceChangedMessage msg)
        {
            if(msg.UserPreferenceName == nameof(ISerPhxUserPreferences.AlertSortType))
            {
                ExpandedItemsView = CreateView();
                UpdateVisibleItemsView();
                UpdateSingleItemsView();
            }
        }
        #endregion
        #region Commands
        #endregion
    }
}
