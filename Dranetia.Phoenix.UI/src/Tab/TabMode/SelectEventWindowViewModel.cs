/*
 * Lets the user pick situations from a filterable, sortable checklist and reports the selection
 * back through SelectedSituationsList and DialogResult. The constructor starts an asynchronous
 * load that builds SituationsList and a filtered, sorted default view over it. Selection changes,
 * view changes and filter refreshes all push into one subject. After a quiet period, that subject
 * triggers a single UpdateSelectionDetail on the UI thread. UpdateSelectionDetail rebuilds the
 * summary text, the selected list and the tri-state CheckAll. Items requested through SelectItems
 * before loading finishes are held and applied once the list exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Alerts.Helpers;
using Dranetia.Phoenix.UI.Core.Collections;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public class SelectEventWindowViewModel : SeViewModelBase
    {
        #region Locals

        /// <summary>
        /// Quiet period before a burst of change notifications is folded into one
        /// UpdateSelectionDetail call; five changes 100 ms apart produce one update 250 ms after
        /// the last.
        /// </summary>
        private static readonly TimeSpan UPDATE_SELECTION_THROTTLE_DURATION =
            TimeSpan.FromMilliseconds(250);

        private readonly ISecurityManager _securityManager;
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Lock shared with WPF through EnableCollectionSynchronization so bindings can read
        /// _selectedSituationsList safely alongside its updates.
        /// </summary>
        private readonly object _selectedSituationsListLock = new object();
        private SelectionList<SituationModel> _situationsList;
        private CollectionView _situationsView;
        private readonly ObservableCollection<SituationModel> _selectedSituationsList;
        private int _situationCategoryTypeItem;

        /// <summary>
        /// Order matters: OnFilter maps index 0 to no category filter and 1 to 6 to ADMIN,
        /// ANALYTIC, CUSTOM, EXTERNAL, HARDWARE and SYSTEM in this order.
        /// </summary>
        private readonly ObservableCollection<string> _situationCategoryTypeItems =
            new ObservableCollection<string>()
            {
                PhoenixStrings.SelectEventWindow_AllCategories,
                PhoenixStrings.SituationCategoryType_Admin,
                PhoenixStrings.SituationCategoryType_Analytic,
                PhoenixStrings.SituationCategoryType_Custom,
                PhoenixStrings.SituationCategoryType_External,
                PhoenixStrings.SituationCategoryType_Hardware,
                PhoenixStrings.SituationCategoryType_System
            };
       
        private string _filterText;
        private string _selectionText;
        private bool _showClearFilterButton;
        private bool? _checkAll;
        /// <summary>
        /// Re-entry guard for the CheckAll setter, also read by UpdateSelectionDetail so it skips
        /// recomputing CheckAll while a user-driven change is running.
        /// </summary>
        private bool _isUpdatingCheckAll;
        /// <summary>
        /// Set while UpdateSelectionDetail writes CheckAll, so the recomputed tri-state value is
        /// shown without being pushed back onto the items.
        /// </summary>
        private bool _updateCheckStateLocker;
        /// <summary>
        /// Suppresses FilterCollection while ClearAllFilters resets several filter properties, so
        /// the view refreshes once instead of once per property.
        /// </summary>
        private bool _deferRefresh;
        /// <summary>
        /// Selection requested by SelectItems before SituationsList is loaded; applied and cleared
        /// at the end of InitializeSituationsList.
        /// </summary>
        private IList<SituationModel> _selectedItems;
        private readonly IScheduler _scheduler;
        private readonly ISubject<Unit> _updateListSubject = new Subject<Unit>();
        private readonly IDisposable _updateListObserver = Disposable.Empty;
        private string _loadingText;
        #endregion

        #region Construction Disposal

        public SelectEventWindowViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory,
                ILoginManager loginManager)
        {
            // ObserveOn runs before Throttle, so the throttle timer runs on this dedicated thread,
            // and UpdateSelectionDetail is then invoked on the UI thread.
            _scheduler = schedulerFactory.GetNewThreadScheduler("SelectEventWindowViewModel");
            // Every OnNext on the subject lands here; if Application.Current is null the update is
            // skipped.
            _updateListObserver = _updateListSubject
                    .ObserveOn(_scheduler)
                    .Throttle(UPDATE_SELECTION_THROTTLE_DURATION)
                    .Subscribe(_ => System.Windows.Application.Current?.Dispatcher.Invoke(UpdateSelectionDetail));

            LoadingText = PhoenixStrings.ListDefaultLoadingMessage;
            _securityManager = securityManager;
            _loginManager = loginManager;
            ClearFilterCommand = new RelayCommand(
                ExecuteClearFilterCommand, CanExecuteClearFilterCommand);

            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);
            ClearFilterTextCommand = new RelayCommand(ExecuteClearFilterTextCommand);
            _selectedSituationsList = new ObservableCollection<SituationModel>();

            // Registered before the list load starts, because the first throttled update may fill
            // this collection.
            BindingOperations.EnableCollectionSynchronization(_selectedSituationsList, 
                _selectedSituationsListLock);

            // Returns before loading finishes, so SituationsList and SituationsView stay null
            // until the awaited fetch completes; UpdateSelectionDetail and SelectItems check for
            // that.
            InitializeSituationsList().RunAsync();
        }

        private async Task InitializeSituationsList()
        {
            try
            {
                // An already assigned SituationsList is reused; only the view, handlers and
                // pending selection are set up then.
                if (SituationsList == null)
                {
                    // With multiple sites, situations come from every connected system in the
                    // connection store; otherwise only from the single SerSystem.
                    if (_loginManager.ConfigurationModel.UseMultipleSites)
                    {
                        var situations = await SituationHelper
                                .GetSituationsWithDataSourceId(_securityManager.Repository.ConnectionStore.GetConnectedSystems(), false);
                        SituationsList = new SelectionList<SituationModel>(situations);
                    }
                    else
                    {
                        var situations = await SituationHelper
                                .GetSituationsWithDataSourceId(_securityManager.SerSystem, false);
                        SituationsList = new SelectionList<SituationModel>(situations);
                    }
                }

                // Item selection changes raise PropertyChanged on the list, which feeds the
                // throttled update.
                SituationsList.PropertyChanged += SituationsList_PropertyChanged;

                // The default view is shared by every binding to the same list, so the filter and
                // sort set here apply to all of them; the assignment also hooks CollectionChanged
                // through the setter.
                SituationsView = (CollectionView)CollectionViewSource.GetDefaultView((SituationsList));
                SituationsView.Filter = OnFilter;
                SituationsView.SortDescriptions.Add(new SortDescription("Element.UserFriendlyName", ListSortDirection.Ascending));

                NotifyPropertyChanged("SituationsList");
                NotifyPropertyChanged("SituationsView");

                // Applied only after the view exists, because SelectItems would otherwise just
                // store the items again.
                if (_selectedItems != null)
                {
                    SelectItems(_selectedItems);
                    _selectedItems = null;
                }
            }
            finally
            {
                // Runs even if loading throws, so the loading message is cleared and the
                // clear-filter button state is re-evaluated either way.
                LoadingText = null;
                ClearFilterCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Event Handlers

        private void SituationsList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _updateListSubject.OnNext(Unit.Default);
        }

        private void DataView_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _updateListSubject.OnNext(Unit.Default);
        }

        #endregion

        private void UpdateCheckState(bool isChecked)
        {
            // No-op while the view is missing or filtered down to nothing.
            if (SituationsView?.Count > 0)
            {
                UpdateChildrenCheckState(isChecked);
            }
        }

        private void UpdateChildrenCheckState(bool isChecked)
        {
            // Only items that pass the current filter are changed; hidden items keep their
            // selection.
            foreach (SelectionItem<SituationModel> s in SituationsView.OfType<SelectionItem<SituationModel>>())
            {
                s.IsSelected = isChecked;
            }
        }
        /// <summary>
        /// Derives the tri-state header checkbox from visible items only: all visible selected
        /// gives true, none gives false, otherwise null. With 5 visible and 2 selected it returns
        /// null; with 0 visible, 0 equals 0 and it returns true.
        /// </summary>
        private bool? DetermineCheckState()
        {
            bool? boolState = null;
            var itemCount = SituationsView.Count;
            var checkedCount = 0;
            var checkedItems = SituationsView.OfType<SelectionItem<SituationModel>>().Where(s => s.IsSelected)
                    .Select(s => s.Element);
            if (checkedItems != null)
            {
                checkedCount = checkedItems.Count();
            }
            if (checkedCount == itemCount)
            {
                boolState = true;
            }
            else if (checkedCount == 0)
            {
                boolState = false;
            }
            else
            {
                boolState = null;
            }
            return boolState;
        }


        #region Properties
        public SelectionList<SituationModel> SituationsList
        {
            get { return _situationsList; }
            set { Set(ref _situationsList, value, false, "SituationsList"); }
        }

        public CollectionView SituationsView
        {
            get
            {
                return _situationsView;
            }
            private set
            {
                // Moves the CollectionChanged subscription from the old view to the new one so
                // only the current view drives updates.
                if (_situationsView != value)
                {
                    var currentChangeableList = _situationsView as System.Collections.Specialized.INotifyCollectionChanged;
                    if (currentChangeableList != null)
                    {
                        currentChangeableList.CollectionChanged -= DataView_CollectionChanged;
                    }

                    _situationsView = value;

                    currentChangeableList = _situationsView as System.Collections.Specialized.INotifyCollectionChanged;
                    if (currentChangeableList != null)
                    {
                        currentChangeableList.CollectionChanged += DataView_CollectionChanged;
                    }
                }
            }
        }

        public ObservableCollection<SituationModel> SelectedSituationsList
        {
            get { return _selectedSituationsList; }
        }

        public ObservableCollection<string> SituationCategoryTypeItems
        {
            get
            {
                return _situationCategoryTypeItems;
            }
        }
        
        public int SituationCategoryTypeItem
        {
            get => _situationCategoryTypeItem;
            set
            {
                // Any change of category reruns the filter and re-evaluates whether the
                // clear-filter command is enabled.
                Set(ref _situationCategoryTypeItem, value, false, "SituationCategoryTypeItem");
                FilterCollection();
                ClearFilterCommand.RaiseCanExecuteChanged();
            }
        }
        
        public string FilterText
        {
            get => _filterText;
            set
            {
                // Equal values return early, so no refresh or notification happens for a repeated
                // assignment.
                if (_filterText == value)
                {
                    return;
                }
                _filterText = value;
                // The clear button stays hidden for null, empty, or the default placeholder text,
                // which OnFilter also treats as no filter.
                ShowClearFilterButton = !string.IsNullOrEmpty(_filterText) &&
                                        !string.Equals(_filterText, PhoenixStrings.SelectEventWindow_DefaultFilterText);
                NotifyPropertyChanged("FilterText");
                FilterCollection();
                ClearFilterCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectionText
        {
            get { return _selectionText; }
            set
            {
                _selectionText = value;
                NotifyPropertyChanged("SelectionText");
            }
        }

        public bool ShowClearFilterButton
        {
            get => _showClearFilterButton;
            set => Set(ref _showClearFilterButton, value, false, "ShowClearFilterButton");
        }

        public bool? CheckAll
        {
            get { return _checkAll; }
            set
            {
                // Ignores writes while a previous write is still in progress, which stops loops
                // from item updates feeding back into CheckAll.
                if (_checkAll != value && !_isUpdatingCheckAll)
                {
                    _isUpdatingCheckAll = true;
                    _checkAll = value;
                    if (!_updateCheckStateLocker)
                    {
                        // A null value clears every visible item; it is skipped entirely when
                        // UpdateSelectionDetail is the writer.
                        UpdateCheckState(value ?? false);
                    }
                    NotifyPropertyChanged("CheckAll");
                    _isUpdatingCheckAll = false;
                }
            }
        }

        public bool DialogResult { get; private set; }

        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                _loadingText = value;
                NotifyPropertyChanged("LoadingText");
            }
        }

        #endregion

        #region Commands

        public RelayCommand ClearFilterCommand { get; private set; }

        public RelayCommand<ICloseable> CancelCommand { get; private set; }

        public RelayCommand<ICloseable> SaveCommand { get; private set; }

        public RelayCommand ClearFilterTextCommand { get; private set; }
        
        /// <summary>
        /// Enabled when there is filter text or a category other than "all categories" (index 0).
        /// </summary>
        private bool CanExecuteClearFilterCommand()
        {
            return FilterText.HasValue() ||
                   SituationCategoryTypeItem != 0;
        }

        private void ExecuteClearFilterCommand()
        {
            ClearAllFilters();
        }

        private void ExecuteClearFilterTextCommand()
        {
            FilterText = null;
        }

        /// <summary>
        /// Sets the view model result and the window result before closing, so callers can read
        /// either one.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable closable)
        {
            DialogResult = true;
            if (closable != null)
            {
                closable.DialogResult = true;
                closable.Close();
            }
        }

        /// <summary>
        /// Only the view model result is set to false here; the closable's own DialogResult is left
        /// unset before Close.
        /// </summary>
        private void ExecuteCancelCommand(ICloseable closable)
        {
            DialogResult = false;
            if (closable != null)
            {
                closable.Close();
            }
        }

        #endregion

        #region Private Methods

        private bool OnFilter(object item)
        {
            // Items that are not SelectionItem<SituationModel>, or that have no element, are
            // always shown.
            if (!(item is SelectionItem<SituationModel> situationItem) || situationItem.Element == null)
            {
                return true;
            }

            SituationModel situation = situationItem.Element;
            if (situation == null)
            {
                return true;
            }
          
            var comparationType = StringComparison.CurrentCultureIgnoreCase;

            // Situation Category Filter
            if (1 == SituationCategoryTypeItem && (situation.Type != SituationType.ADMIN) ||
                2 == SituationCategoryTypeItem && situation.Type != SituationType.ANALYTIC ||
                3 == SituationCategoryTypeItem && situation.Type != SituationType.CUSTOM ||
                4 == SituationCategoryTypeItem && situation.Type != SituationType.EXTERNAL ||
                5 == SituationCategoryTypeItem && situation.Type != SituationType.HARDWARE ||
                6 == SituationCategoryTypeItem && situation.Type != SituationType.SYSTEM)
            {
                return false;
            }

            if (string.IsNullOrEmpty(FilterText) || FilterText.Equals(PhoenixStrings.SelectEventWindow_DefaultFilterText))
            {
                return true; // No filter text, item passed
            }

            // Case-insensitive substring match in the current culture; with filter "cam", a name
            // of "Front Camera" passes.
            return situation.UserFriendlyName.IndexOf(_filterText, comparationType) >= 0;
        }

        private void FilterCollection()
        {
            // Refresh re-applies OnFilter, and the notification then updates the counts and the
            // CheckAll state after the throttle.
            if (SituationsView != null && !_deferRefresh)
            {
                SituationsView.Refresh();
                _updateListSubject.OnNext(Unit.Default);
            }
        }

        private void ClearAllFilters()
        {
            // Both setters below call FilterCollection; the flag lets them run without refreshing,
            // and the finally block refreshes once even if a setter throws.
            _deferRefresh = true;
            try
            {
                FilterText = null;
                SituationCategoryTypeItem = 0;
            }
            finally
            {
                _deferRefresh = false;
                FilterCollection();
            }
        }

        /// <summary>
        /// Invoked on the UI thread after the throttle fires on the scheduler thread.
        /// </summary>
        private void UpdateSelectionDetail()
        {
            // Called before loading finishes when filtering or selection changes early; nothing
            // can be counted yet.
            if (SituationsList == null || SituationsView == null)
            {
                return;
            }

            // Three counts feed the summary: total items, selected visible items and visible
            // items. With 10 items, 4 passing the filter and 2 of those selected, the format
            // receives 2, 4 and 10.
            int allCount = SituationsList.Count;

            int selectedCount = SituationsView.OfType<SelectionItem<SituationModel>>()
                        .Count(x => x.IsSelected);

            int currentCount = SituationsView.Count;

            string updatedText = String.Format(
                PhoenixStrings.SituationsListSelectionInfo,
                selectedCount,
                currentCount,
                allCount);

            SelectionText = updatedText;

            // Update selected situation list
           
            IEnumerable<SituationModel> selectedItems = SituationsList.OfType<SelectionItem<SituationModel>>()
                        .Where(s => s.IsSelected)
                        .Select(s => s.Element);

            // Rebuilt from scratch on every update instead of diffed, so its order follows
            // SituationsList.
            SelectedSituationsList.Clear();
            SelectedSituationsList.AddRange(selectedItems);

            _updateCheckStateLocker = true;

            if (!_isUpdatingCheckAll)
            {
                CheckAll = DetermineCheckState();
            }

            _updateCheckStateLocker = false;
        }

        /// <summary>
        /// Marks situations as selected by exact, case-sensitive Name match. Names not in the list
        /// are ignored, and already selected items are never cleared. Before loading finishes, the
        /// items are only stored, replacing any earlier pending request.
        /// </summary>
        internal void SelectItems(IList<SituationModel> items)
        {
            if (SituationsList == null)
            {
                _selectedItems = items;
                return;
            }

            if (items == null)
            {
               Log.Warn("Selected Items is null.");
                return;
            }

            foreach (var situation in items)
            {
                SelectionItem<SituationModel> item = SituationsList.FirstOrDefault(
                    x => string.Equals(x.Element.Name, situation.Name));

                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
        }

        #endregion

        public override void Cleanup()
        {
            // Stops the throttled subscription first so no UpdateSelectionDetail is scheduled
            // after cleanup.
            _updateListObserver.Dispose();
            base.Cleanup();
        }
    }
}
