/*
 * Backs a WPF source list that shows data sources either as a flat, name-sorted, filtered grid or
 * as a tag-based folder tree, with context-menu actions, drag and drop, and saved filter sets.
 * Data sources are loaded page by page from the repository into DataSources, and DataView wraps
 * that collection with OnFilter as its predicate. Filter setters funnel into FilterCollection,
 * which refreshes the view, updates the selection text, copies the live state into CurrentFilter
 * and rebuilds the folder tree. The _deferRefresh flag suppresses that refresh while several
 * filters are set together. Messenger messages about login, connections, data source state and
 * tags feed the same paths, and connection changes start a cancellable full reload in
 * RefreshAllSourceListDataAsync. Cleanup unregisters every handler, disposes delayers and
 * subscriptions, and disposes tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// View model for the source list. IDragSource lets selected streamable sources be dragged out
    /// as launch content, and IMissionControlRefresh is served through RefreshCommand.
    /// </summary>
    public class SourceListViewModel : SeViewModelBase, IDragSource, IMissionControlRefresh
    {
        private readonly IBookmarkManager _bookmarkManager;
        private readonly IDispatcher _dispatcher;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IHoverContentPanelViewModelFactory _hoverContentPanelViewModelFactory;
        private readonly IMessenger _messenger;
        private readonly ILaunchContentFactory _launchContentFactory;
        private readonly ILoginManager _loginManager;
        private readonly INavigationManager _navigationManager;
        private readonly IDranetiaToolsManager _dranetiaToolsManager;
        private readonly ISavedViewManager _savedViewManager;
        private readonly ISecurityManager _securityManager;
        private readonly ISendToHelper _sendToHelper;
        private readonly ITreeViewManager _treeViewManager;
        private readonly IWorkspaceManager _workspaceManager;

        private bool _autoCloseDataSourceDetailPanel;
        /// <summary>
        /// Token source for the current full refresh. CancelRefreshAllSourceListData cancels it and
        /// replaces it, so a running reload sees its own token cancelled while the next reload
        /// receives an uncancelled one.
        /// </summary>
        private CancellationTokenSource _cancelRefresh = new CancellationTokenSource();
        /// <summary>
        /// Debounces tree expand and collapse events by 250 ms, so a burst of node toggles leads to
        /// a single CheckTreeViewIsExpandedState pass.
        /// </summary>
        private readonly ActionDelayer _checkTreeViewExpandedStateDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(250), false, true);
        private SavedFilterModel _currentFilter = new SavedFilterModel(new SerSavedFilter());
        /// <summary>
        /// Subscription to the paged data source load. CancelCurrentDataSourceLoad sets it to null,
        /// and RefreshAllSourceListDataAsync reads that null as a sign the load was cancelled in
        /// the meantime.
        /// </summary>
        private IDisposable _dataSourceLoadSubscription = Disposable.Empty;
        private ObservableCollection<ISerDataSource> _dataSources;
        private ListCollectionView _dataView;
        /// <summary>
        /// While true, FilterCollection does nothing. It starts true so filter changes made before
        /// the first load completes do not refresh the view. Batch setters raise it, assign several
        /// filters, then clear it before one final FilterCollection.
        /// </summary>
        private bool _deferRefresh = true;
        private string _filterText;
        /// <summary>
        /// Debounces tag-to-data-source lookups by 100 ms, so quick changes to the tag selection
        /// issue a single repository query.
        /// </summary>
        private readonly ActionDelayer _getDatasourceFromTagsDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(100), false, true);
        private bool _haveWeLoadedFilters;
        private bool _isDropTarget;
        private bool _isExpandCollapseAllInProgress;
        private bool? _isFolderViewExpanded = false;
        /// <summary>
        /// Total item count reported by the latest loaded page, or 0 when the page gave none. The
        /// timeout dialog shows it as the expected total.
        /// </summary>
        private int _lastTotalDataSourceEstimate;
        private string _loadingText;
        private int _onboardStorageFilterItem;
        private int _onScreenFilterItem;
        private int _recordingFilterItem;
        /// <summary>
        /// Debounces connection messages by 250 ms, so several changed, lost or reestablished
        /// messages in a row start only one full reload.
        /// </summary>
        private readonly ActionDelayer _refreshAllDataDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(250), false, true);
        private System.Collections.IEnumerable _relayMenuItems;
        /// <summary>
        /// Last data source right-clicked in the grid. _rightClickedTreeDataSource is its
        /// folder-view counterpart, and TheRightClickedDataSource picks between the two by
        /// ShowFolderView.
        /// </summary>
        private ISerDataSource _rightClickedDataSource;
        private ISerDataSource _rightClickedTreeDataSource;
        /// <summary>
        /// Starts with a single CURRENT entry. The whole list is replaced by the saved one when the
        /// workspace-loaded notification arrives.
        /// </summary>
        private ObservableCollection<SavedFilterModel> _savedFilterItems = new ObservableCollection<SavedFilterModel>
        {
            new SavedFilterModel(SavedFilterModelType.CURRENT)
        };

        private int _savedFilterItem;
        private ISerDataSource _selectedDataSource;
        private string _selectionText;
        private bool _showEditDataSourceItem;
        private bool _showNoTagsPanel;
        private bool _showOpenCameraConfigurationItem;
        private bool _showOpenDranetiaTools;
        private bool _showQuickExportItem;
        private bool _showRelaysItem;
        private bool _showSendDataSourceItem;
        private bool _showTagsItem;
        private SystemFilterModel _siteFilterItem;
        private ObservableCollection<SystemFilterModel> _siteFilterItems;
        private int _statusFilterItem;
        private int _streamingFilterItem;
        private IEnumerable<CollapsedIXMERIATagsModel> _tags;
        /// <summary>
        /// Tags grouped by name, built in RefreshTags. PopulateSelectedTags uses it to turn stored
        /// tag names back into tag models. It is null until tags load and again after Cleanup.
        /// </summary>
        private ILookup<string, CollapsedIXMERIATagsModel> _tagsLookupByName;
        private int _typeFilterItem;
        /// <summary>
        /// Set by the logoff message and cleared on workspace load. While set, it stops late load
        /// completion and tag selection changes from doing any work.
        /// </summary>
        private bool _userLoggedOff;
        /// <summary>
        /// Holds both on-screen add and remove subscriptions so that Cleanup can dispose them
        /// together.
        /// </summary>
        private readonly CompositeDisposable _videoLoadUnloadSubscription = new CompositeDisposable();

        /// <summary>
        /// Stores the services, builds commands and filter option lists, and registers for
        /// messenger messages. It then creates the filtered, sorted view over DataSources and
        /// starts loading the site filter list. Data sources themselves are loaded only by
        /// RefreshAllSourceListDataAsync, which the refresh command or a connection change starts.
        /// </summary>
        public SourceListViewModel(IWorkspaceManager workspaceManager,
                                   IGlobalWindowManager globalWindowManager,
                                   ISendToHelper sendToHelper,
                                   ISavedViewManager savedViewManager,
                                   ILoginManager loginManager,
                                   IDispatcher dispatcher,
                                   ILaunchContentFactory launchContentFactory,
                                   ISecurityManager securityManager,
                                   INavigationManager navigationManager,
                                   IDranetiaToolsManager dranetiaToolsManager,
                                   ITreeViewManager treeViewManager,
                                   IBookmarkManager bookmarkManager,
                                   IHoverContentPanelViewModelFactory hoverContentPanelViewModelFactory,
                                   IMessenger messenger)
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _sendToHelper = sendToHelper;
            _savedViewManager = savedViewManager;
            _loginManager = loginManager;
            _dispatcher = dispatcher;
            _launchContentFactory = launchContentFactory;
            _securityManager = securityManager;
            _navigationManager = navigationManager;
            _dranetiaToolsManager = dranetiaToolsManager;
            _treeViewManager = treeViewManager;
            _bookmarkManager = bookmarkManager;
            _hoverContentPanelViewModelFactory = hoverContentPanelViewModelFactory;
            _messenger = messenger;

            // DataView is built once from this instance below. Assigning a new collection to
            // DataSources later would leave the view bound to the old one.
            _dataSources = new SynchronizedObservableCollection<ISerDataSource>();
            PropertyChanged += SourceList_PropertyChanged;

            SelectedTags = new ObservableCollection<object>();
            SelectedTags.CollectionChanged += SelectedTagsChanged;

            RefreshSourceListCommand = new RelayCommand(ExecuteRefreshSourceListCommand);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand);
            SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteSelectionChangedCommand);
            SourceListPreviewMouseDblClkCommand = new RelayCommand<MouseEventArgs>(ExecuteSourceListPreviewMouseDblClkCommand);
            SourceListSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteSourceListSelectionChangedCommand);
            SourceListPreviewMouseRightButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(ExecuteSourceListPreviewMouseRightButtonDown);
            SourceTreeViewPreviewMouseRightButtonDown = new RelayCommand<MouseButtonEventArgs>(ExecuteSourceTreeViewPreviewMouseRightButtonDown);
            SourceTreeViewPreviewMouseLeftButtonDown = new RelayCommand<MouseButtonEventArgs>(ExecuteSourceTreeViewPreviewMouseLeftButtonDown);
            ContextMenuOpeningCommand = new RelayCommand<ContextMenuEventArgs>(ExecuteContextMenuOpeningCommand);
            CenterOnMapCommand = new RelayCommand<object>(ExecuteCenterOnMapCommand);
            OpenCameraConfigurationCommand = new RelayCommand<object>(ExecuteOpenCameraConfigurationCommand);
            SendDataSourceCommand = new RelayCommand<object>(ExecuteSendDataSourceCommand);
            EditDataSourceCommand = new RelayCommand<object>(ExecuteEditDataSourceCommand);
            ShowTagsCommand = new RelayCommand<object>(ExecuteShowTagsCommand);
            OpenDranetiaToolsCommand = new RelayCommand<object>(ExecuteOpenDranetiaToolsCommand);
            // Only quick export and expand/collapse-all carry CanExecute checks; every other
            // command can always run.
            QuickExportCommand = new RelayCommand<object>(ExecuteQuickExportCommand, CanExecuteQuickExportCommand);
            ToggleDataSourceViewCommand = new RelayCommand(ExecuteToggleDataSourceViewCommand);
            ManageFolderTagsCommand = new RelayCommand(ExecuteManageFolderTagsCommand);
            ToggleExpandCollapseAllCommand = new RelayCommand(ExecuteToggleExpandCollapseAllCommand, CanExecuteToggleExpandCollapseAllCommand);
            TreeViewItemExpandedCommand = new RelayCommand<EventArgs>(ExecuteTreeViewItemExpandedCommand);
            TreeViewItemCollapsedCommand = new RelayCommand<EventArgs>(ExecuteTreeViewItemCollapsedCommand);
            SourceListDropCommand = new RelayCommand<DragEventArgs>(SourceList_Drop);
            SourceListDragEnterCommand = new RelayCommand<DragEventArgs>(SourceList_DragEnter);
            SourceListDragLeaveCommand = new RelayCommand<DragEventArgs>(SourceList_DragLeave);

            LoadingText = null;
            SelectedTreeViewItems = new ObservableCollection<TreeNodeModel>();
            SelectedTreeViewItems.CollectionChanged += SelectedTreeItemsCollectionChanged;
            SelectedDataSources = new List<ISerDataSource>();
            // The order of each option list defines the indexes that OnFilter tests, with 0 always
            // meaning no filter.
            StatusFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.OfflineFilter,
                PhoenixStrings.OnlineFilter
            };

            RecordingFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotRecordingFilter,
                PhoenixStrings.RecordingFilter
            };

            StreamingFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotStreamingFilter,
                PhoenixStrings.StreamingFilter
            };

            OnScreenFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotOnScreenFilter,
                PhoenixStrings.OnScreenFilter
            };

            // These type options are literal text rather than localized strings. Their order must
            // match OnFilter, where 1 keeps PTZ sources and 2 keeps fixed ones.
            TypeFilterItems = new ObservableCollection<string>
            {
                "No Filter",
                "PTZ",
                "Fixed"
            };

            OnboardStorageFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.CameraStorageFilter,
                PhoenixStrings.NoCameraStorageFilter
            };

            DataSourceTreeViewCollection = new ObservableCollection<TreeNodeModel>();

            // Every registration is keyed on this instance, so Cleanup removes them all with a
            // single Unregister(this).
            _messenger.Register<NotificationMessage>(this, NotificationMessageReceived);
            _messenger.Register<AlarmStatusMessage>(this, AlarmStatusMessageReceived);
            _messenger.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);
            _messenger.Register<UserLoginMessage>(this, UserLogInMessageReceived);
            _messenger.Register<DataSourceOnlineMessage>(this, DataSourceOnlineMessageReceived);
            _messenger.Register<DataSourceOfflineMessage>(this, DataSourceOfflineMessageReceived);
            _messenger.Register<DataSourceModifiedMessage>(this, DataSourceModifiedMessageReceived);
            _messenger.Register<DataInterfaceRefreshMessage>(this, DataInterfaceRefreshMessageReceived);
            _messenger.Register<DataSourceChangedMessage>(this, DataSourceChangedMessageReceived);
            _messenger.Register<RefreshTagsMessage>(this, RefreshTagsMessageReceived);
            _messenger.Register<SystemConnectionChangedMessage>(this, (msg) => OnConnectionsChanged());
            _messenger.Register<ConnectionLostMessage>(this, (msg) => OnConnectionsChanged());
            _messenger.Register<ConnectionReestablishedMessage>(this, (msg) => OnConnectionsChanged());
            _messenger.Register<ConfigurationSavedMessage>(this, ConfigurationSavedMessageReceived);
            _messenger.Register<SystemMemberOnlineMessage>(this, SystemMemberOnlineMessageReceived);
            _messenger.Register<SystemMemberOfflineMessage>(this, SystemMemberOfflineMessageReceived);

            //handle OnScreen filter
            _videoLoadUnloadSubscription.Add(_workspaceManager.OnScreenDataSourceManager.DataSourcesAddedToScreen.Subscribe(OnVideoAdded));
            _videoLoadUnloadSubscription.Add(_workspaceManager.OnScreenDataSourceManager.DataSourcesRemovedFromScreen.Subscribe(OnVideoRemoved));

            // GetDefaultView returns the shared default view of the collection. Any other control
            // bound to DataSources therefore sees the same filter and name sort set here.
            DataView = GetCollectionView(DataSources);
            DataView.Filter = OnFilter;
            DataView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));

            // Fills SiteFilterItems asynchronously. Until that finishes, FindSiteModelById returns
            // a new All Sites model instead of an entry from the list.
            RunAsync(LoadSystemsAsync());
        }

        /// <summary>
        /// True when the connection store reports at least one connected site. Its change is
        /// announced on every debounced connection change.
        /// </summary>
        public bool AnySystemConnected => _securityManager.Repository.ConnectionStore.GetConnectedSites().Any();

        public bool AutoCloseDataSourceDetailPanel
        {
            get => _autoCloseDataSourceDetailPanel;
            set => Set(ref _autoCloseDataSourceDetailPanel, value);
        }

        public RelayCommand<object> CenterOnMapCommand { get; private set; }

        public RelayCommand ClearFilterCommand { get; private set; }

        //Source List Commands
        public RelayCommand<ContextMenuEventArgs> ContextMenuOpeningCommand { get; private set; }

        public SavedFilterModel CurrentFilter
        {
            get => _currentFilter;
            set => Set(ref _currentFilter, value);
        }

        public ObservableCollection<ISerDataSource> DataSources
        {
            get => _dataSources;
            set => Set(ref _dataSources, value);
        }

        public ObservableCollection<TreeNodeModel> DataSourceTreeViewCollection { get; }

        /// <summary>
        /// The private setter moves the CollectionChanged handler from the old view to the new one,
        /// so any change in visible rows recomputes SelectionText. Setting null in Cleanup detaches
        /// the handler.
        /// </summary>
        public ListCollectionView DataView
        {
            get => _dataView;
            private set
            {
                if (_dataView != value)
                {
                    if (_dataView != null)
                    {
                        ((INotifyCollectionChanged)_dataView).CollectionChanged -= DataView_CollectionChanged;
                    }

                    _dataView = value;

                    if (_dataView != null)
                    {
                        ((INotifyCollectionChanged)_dataView).CollectionChanged += DataView_CollectionChanged;
                    }
                }
            }
        }

        public RelayCommand<object> EditDataSourceCommand { get; private set; }

        /// <summary>
        /// Each new text is compiled into a case-insensitive regex. A pattern that fails to compile
        /// leaves RegExp null, and OnFilter then hides every row unless the text is empty or one of
        /// its match-all patterns. Identical text returns early and triggers no refresh.
        /// </summary>
        public string FilterText
        {
            get => _filterText;
            set
            {
                if (_filterText == value)
                {
                    return;
                }

                _filterText = value;
                try
                {
                    RegExp = new Regex(_filterText, RegexOptions.IgnoreCase);
                }
                catch (Exception)
                {
                    RegExp = null;
                }

                NotifyPropertyChanged(nameof(FilterText));
                FilterCollection();
                ClearFilterCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsDropTarget
        {
            get => _isDropTarget;
            set => Set(ref _isDropTarget, value);
        }

        /// <summary>
        /// Only a real change re-queries the toggle command's CanExecute, which disables the
        /// command while expand/collapse-all runs.
        /// </summary>
        public bool IsExpandCollapseAllInProgress
        {
            get => _isExpandCollapseAllInProgress;
            set
            {
                if (Set(ref _isExpandCollapseAllInProgress, value))
                {
                    ToggleExpandCollapseAllCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Tri-state summary of the folder tree: true when every checked node is expanded, false
        /// when none is, and null when mixed. CheckTreeViewIsExpandedState and the
        /// expand/collapse-all toggle set it.
        /// </summary>
        public bool? IsFolderViewExpanded
        {
            get => _isFolderViewExpanded;
            set => Set(ref _isFolderViewExpanded, value);
        }

        public bool IsMultiServerModeSelected => _loginManager.ConfigurationModel.UseMultipleSites;

        /// <summary>
        /// True only when the current user's domain equals "ADMIN" exactly. A null user or null
        /// domain gives false.
        /// </summary>
        public bool IsUserLocalAdmin => _loginManager.CurrentUser?.Domain?.Equals("ADMIN") == true;

        /// <summary>
        /// When the text changes to null or empty, the navigation manager is asked to update the
        /// selected cell's data source. That happens whenever a load ends or is cancelled after
        /// loading text was shown.
        /// </summary>
        public string LoadingText
        {
            get => _loadingText;
            set
            {
                if (Set(ref _loadingText, value) && _loadingText.IsNullOrEmpty())
                {
                    _navigationManager.UpdateSelectedCellSerDataSource();
                }
            }
        }

        public RelayCommand ManageFolderTagsCommand { get; private set; }

        /// <summary>
        /// Like the other index filters below, the setter calls FilterCollection even when Set
        /// reports no change, so assigning the same value still refreshes the view.
        /// </summary>
        public int OnboardStorageFilterItem
        {
            get => _onboardStorageFilterItem;
            set
            {
                Set(ref _onboardStorageFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> OnboardStorageFilterItems { get; private set; }

        public int OnScreenFilterItem
        {
            get => _onScreenFilterItem;
            set
            {
                Set(ref _onScreenFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> OnScreenFilterItems { get; private set; }

        public RelayCommand<object> OpenCameraConfigurationCommand { get; private set; }

        public RelayCommand<object> OpenDranetiaToolsCommand { get; }

        public RelayCommand<object> QuickExportCommand { get; private set; }

        public int RecordingFilterItem
        {
            get => _recordingFilterItem;
            set
            {
                Set(ref _recordingFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> RecordingFilterItems { get; private set; }

        /// <summary>
        /// Exposes the refresh command through the IMissionControlRefresh interface.
        /// </summary>
        public ICommand RefreshCommand => RefreshSourceListCommand;

        public RelayCommand RefreshSourceListCommand { get; private set; }

        public Regex RegExp { get; set; }

        /// <summary>
        /// Relay entries for the context menu, built by BuildRelayMenuItems. Changing them also
        /// re-evaluates ShowContextMenu.
        /// </summary>
        public System.Collections.IEnumerable RelayMenuItems
        {
            get => _relayMenuItems;
            set
            {
                Set(ref _relayMenuItems, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        /// <summary>
        /// The grid and the folder view track right-clicks separately. This returns the one for the
        /// view now shown, and either may be null.
        /// </summary>
        private ISerDataSource TheRightClickedDataSource
        {
            get
            {
                if (!ShowFolderView)
                {
                    return _rightClickedDataSource; // which could be unset
                }

                return
                    _rightClickedTreeDataSource; // IOW, ShowFolderView &&_rightClickedTreeDataSource
            }
        }

        /// <summary>
        /// Selection for the current view. It is the grid's SelectedDataSources list, or the data
        /// sources of selected tree nodes with non-data-source nodes skipped.
        /// </summary>
        private IEnumerable<ISerDataSource> TheSelectedDataSources
        {
            get
            {
                if (!ShowFolderView)
                {
                    return SelectedDataSources;
                }

                return SelectedTreeDataSources;
            }
        }

        /// <summary>
        /// Lazily evaluated, so each use re-runs the query over the selection as it stands at that
        /// moment.
        /// </summary>
        private IEnumerable<ISerDataSource> TheSelectedStreamableDataSources =>
            TheSelectedDataSources.Where(ds => ds.IsStreamable());

        private ISerRepository Repository => _securityManager.Repository;

        public int SavedFilterItem
        {
            get => _savedFilterItem;
            set => Set(ref _savedFilterItem, value);
        }

        public ObservableCollection<SavedFilterModel> SavedFilterItems
        {
            get => _savedFilterItems;
            set => Set(ref _savedFilterItems, value);
        }

        /// <summary>
        /// Setting this always recomputes SelectionText, even when the value did not change.
        /// </summary>
        public ISerDataSource SelectedDataSource
        {
            get => _selectedDataSource;
            set
            {
                Set(ref _selectedDataSource, value);
                RunAsync(UpdateSelectionText());
            }
        }

        public ObservableCollection<object> SelectedTags { get; }

        public ObservableCollection<TreeNodeModel> SelectedTreeViewItems { get; }

        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }

        public string SelectionText
        {
            get => _selectionText;
            set => Set(ref _selectionText, value);
        }

        /// <summary>
        /// IDs of data sources that carry any selected tag, filled by
        /// RefreshSelectedTagDataSourceIdsAsync. OnFilter reads it only while SelectedTags is
        /// non-empty.
        /// </summary>
        private ConcurrentHashSet<string> SelectedTagDataSourceIds { get; } = new ConcurrentHashSet<string>();

        public RelayCommand<object> SendDataSourceCommand { get; private set; }

        private ISerSystem SerSystem => _securityManager.SerSystem;

        public bool ShowCenterOnMapItem => _workspaceManager.IsMapLoaded;

        /// <summary>
        /// False when no data source was right-clicked. Otherwise it is true when at least one menu
        /// item flag is on. ExecuteContextMenuOpeningCommand uses it to stop an empty menu from
        /// opening.
        /// </summary>
        public bool ShowContextMenu
        {
            get
            {
                var showContextMenu = false;
                if (TheRightClickedDataSource != null)
                {
                    showContextMenu = showContextMenu || ShowCenterOnMapItem;
                    showContextMenu = showContextMenu || ShowSendDataSourceItem;
                    showContextMenu = showContextMenu || ShowQuickExportItem;
                    showContextMenu = showContextMenu || ShowEditDataSourceItem;
                    showContextMenu = showContextMenu || ShowTagsItem;
                    showContextMenu = showContextMenu || ShowRelaysItem;
                    showContextMenu = showContextMenu || ShowOpenCameraConfigurationItem;
                    showContextMenu = showContextMenu || ShowOpenDranetiaTools;
                }

                return showContextMenu;
            }
        }

        public bool ShowEditDataSourceItem
        {
            get => _showEditDataSourceItem;
            set
            {
                Set(ref _showEditDataSourceItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        /// <summary>
        /// Stored on the workspace manager rather than here, so the value outlives this view model.
        /// Switching views changes which selection and right-click fields the commands read, which
        /// is why the menu and selection text are also refreshed.
        /// </summary>
        public bool ShowFolderView
        {
            get => _workspaceManager.IsFolderViewSelected;
            set
            {
                _workspaceManager.IsFolderViewSelected = value;
                NotifyPropertyChanged(nameof(ShowFolderView));
                NotifyPropertyChanged(nameof(ShowContextMenu));
                RunAsync(UpdateSelectionText());
            }
        }

        public bool ShowNoTagsPanel
        {
            get => _showNoTagsPanel;
            set => Set(ref _showNoTagsPanel, value);
        }

        public bool ShowOpenCameraConfigurationItem
        {
            get => _showOpenCameraConfigurationItem;
            set
            {
                Set(ref _showOpenCameraConfigurationItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public bool ShowOpenDranetiaTools
        {
            get => _showOpenDranetiaTools;
            set
            {
                Set(ref _showOpenDranetiaTools, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public bool ShowQuickExportItem
        {
            get => _showQuickExportItem;
            private set
            {
                Set(ref _showQuickExportItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public bool ShowRelaysItem
        {
            get => _showRelaysItem;
            set
            {
                Set(ref _showRelaysItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public bool ShowSendDataSourceItem
        {
            get => _showSendDataSourceItem;
            set
            {
                Set(ref _showSendDataSourceItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public RelayCommand<object> ShowTagsCommand { get; private set; }

        public bool ShowTagsItem
        {
            get => _showTagsItem;
            set
            {
                Set(ref _showTagsItem, value);
                NotifyPropertyChanged(nameof(ShowContextMenu));
            }
        }

        public SystemFilterModel SiteFilterItem
        {
            get => _siteFilterItem;
            set
            {
                Set(ref _siteFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<SystemFilterModel> SiteFilterItems
        {
            get => _siteFilterItems;
            set => Set(ref _siteFilterItems, value);
        }

        public RelayCommand<DragEventArgs> SourceListDragEnterCommand { get; private set; }

        public RelayCommand<DragEventArgs> SourceListDragLeaveCommand { get; private set; }

        public RelayCommand<DragEventArgs> SourceListDropCommand { get; private set; }

        public RelayCommand<MouseEventArgs> SourceListPreviewMouseDblClkCommand { get; private set; }

        public RelayCommand<MouseButtonEventArgs> SourceListPreviewMouseRightButtonDownCommand { get; private set; }

        public RelayCommand<SelectionChangedEventArgs> SourceListSelectionChangedCommand { get; private set; }

        public RelayCommand<MouseButtonEventArgs> SourceTreeViewPreviewMouseLeftButtonDown { get; private set; }

        public RelayCommand<MouseButtonEventArgs> SourceTreeViewPreviewMouseRightButtonDown { get; private set; }

        public int StatusFilterItem
        {
            get => _statusFilterItem;
            set
            {
                Set(ref _statusFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> StatusFilterItems { get; private set; }

        public int StreamingFilterItem
        {
            get => _streamingFilterItem;
            set
            {
                Set(ref _streamingFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> StreamingFilterItems { get; private set; }

        public IEnumerable<CollapsedIXMERIATagsModel> Tags
        {
            get => _tags;
            private set => Set(ref _tags, value);
        }

        public RelayCommand ToggleDataSourceViewCommand { get; private set; }

        public RelayCommand ToggleExpandCollapseAllCommand { get; }

        public RelayCommand<EventArgs> TreeViewItemCollapsedCommand { get; }

        public RelayCommand<EventArgs> TreeViewItemExpandedCommand { get; }

        public int TypeFilterItem
        {
            get => _typeFilterItem;
            set
            {
                Set(ref _typeFilterItem, value);
                FilterCollection();
            }
        }

        public ObservableCollection<string> TypeFilterItems { get; }

        private IList<ISerDataSource> SelectedDataSources { get; }

        /// <summary>
        /// Only DataSourceTreeNodeModel items contribute, so selected folder nodes add nothing to
        /// the count or to drag payloads.
        /// </summary>
        private IEnumerable<ISerDataSource> SelectedTreeDataSources => SelectedTreeViewItems.OfType<DataSourceTreeNodeModel>().Select(tnm => tnm.DataSource);

        /// <summary>
        /// Allows a drag only when the selection holds at least one streamable source, and the
        /// first such source supplies the drag preview context. AutoCloseDataSourceDetailPanel is
        /// set to true even when the drag is refused.
        /// </summary>
        public bool CanStartDrag(FrameworkElement source)
        {
            var ret = false;

            AutoCloseDataSourceDetailPanel = true;

            var streamables = TheSelectedStreamableDataSources;
            if (streamables.Any())
            {
                ret = true;

                ISerDataSource firstSelected = streamables.First();
                DragHelper.SetDragContext(source, _hoverContentPanelViewModelFactory.NewDataSourceInfoViewModel(firstSelected));
            }

            return ret;
        }

        /// <summary>
        /// Reverses the constructor wiring and releases the load, delayers and tree nodes.
        /// Afterwards DataView is null, so FilterCollection and RefreshDataViewFilter do nothing.
        /// </summary>
        public override void Cleanup()
        {
            Log.Debug("Are we getting cleaned up before logoff message sent?");

            PropertyChanged -= SourceList_PropertyChanged;
            SelectedTags.CollectionChanged -= SelectedTagsChanged;
            SelectedTreeViewItems.CollectionChanged -= SelectedTreeItemsCollectionChanged;
            _messenger.Unregister(this);
            _videoLoadUnloadSubscription.Dispose();

            CancelCurrentDataSourceLoad();
            _getDatasourceFromTagsDelayer.Dispose();
            _refreshAllDataDelayer.Dispose();

            Tags = null;
            _tagsLookupByName = null;
            DataView = null;

            DataSourceTreeViewCollection?.ForEach((node) => node.Dispose());
            DataSourceTreeViewCollection?.Clear();

            base.Cleanup();
        }

        /// <summary>
        /// Runs when a drag ends. A drop with effect None, meaning outside any target, opens the
        /// dragged sources in a new tab window at the drop coordinates. An empty payload returns
        /// before AutoCloseDataSourceDetailPanel is reset.
        /// </summary>
        public void DragCompleted(DragDropEffects result, IDataObject dragObject, Rect newDropWindowCoords)
        {
            var payload = dragObject.GetDropPayload();
            var draggedList = payload.DataSources;
            if (!draggedList.Any())
            {
                Log.Debug("null draggedList");
                return;
            }

            if (result == DragDropEffects.None) // dropped outside a valid target
            {
                _messenger.Send(new NewTabWindowMessage(placement: newDropWindowCoords,
                                                        dataSources: draggedList,
                                                        sourceTrigger: LaunchContentSourceTriggerType.DRAG_AND_DROP));
            }

            AutoCloseDataSourceDetailPanel = false;
        }

        /// <summary>
        /// Returns the default WPF view for the collection cast to ListCollectionView. The cast
        /// holds because an ObservableCollection is a list, for which WPF creates that view type.
        /// </summary>
        public ListCollectionView GetCollectionView(ObservableCollection<ISerDataSource> dataSources)
        {
            return (ListCollectionView)CollectionViewSource.GetDefaultView(dataSources);
        }

        /// <summary>
        /// The payload is built from the streamable selection at the moment the drag starts, and
        /// its type must match GetDragObjectType.
        /// </summary>
        public object GetDragObject(FrameworkElement source)
        {
            var streamables = TheSelectedStreamableDataSources;

            return _launchContentFactory.Get(streamables.ToList());
        }

        public Type GetDragObjectType()
        {
            return _launchContentFactory.GenericPayloadListType;
        }

        /// <summary>
        /// Fetches the source's device and then its relay outputs. A null Relays result becomes an
        /// empty list. BuildRelayMenuItems checks for a null source before calling this.
        /// </summary>
        public async Task<IList<ISerRelayOutput>> GetRelays(ISerDataSource selectedDataSource)
        {
            var serDevice = await (selectedDataSource?.GetDevice());

            return (await serDevice?.GetSerRelayOutputsAsync())?.Relays ?? new List<ISerRelayOutput>();
        }

        /// <summary>
        /// Handles a member coming online by reading member_id from the event properties. Each
        /// loaded source on that member is re-queried from the repository and marked Online only if
        /// the fresh copy reports online. A blank or absent ID stops early.
        /// </summary>
        private void SystemMemberOnlineMessageReceived(SystemMemberOnlineMessage systemMemberOnlineMessage)
        {
            DispatchHelper.DispatchIfNeeded(Application.Current, async () =>
            {
                object systemId = string.Empty;

                systemMemberOnlineMessage.SerEvent.Properties.TryGetValue("member_id", out systemId);

                if (systemId == null || string.IsNullOrWhiteSpace(systemId.ToString()))
                {
                    return;
                }

                // Sources without a member compare as an empty string, which never equals the
                // non-blank ID checked above, so those sources are skipped.
                var serDataSources = DataSources?.Where(ds => (ds?.Member?.ID ?? string.Empty).Equals(systemId.ToString()));

                foreach (var serDataSource in serDataSources)
                {
                    var newDs = await Repository.DataSources.GetDataSourceAsync(serDataSource.ID);

                    //Found an issue where the datasource is not available.
                    if (newDs == null)
                    {
                        Log.Warn(
                            "Unable to find datasource from system for " + serDataSource.Name + ":" + serDataSource.ID);
                        continue;
                    }

                    if (newDs.IsOnline)
                    {
                        serDataSource.State = "Online";
                        _workspaceManager.OnScreenDataSourceManager.SetDataSourceState(serDataSource.ID, true);
                    }
                }
            });
        }

        /// <summary>
        /// Offline counterpart of the handler above. Every loaded source on the member is marked
        /// Offline directly, with no repository query, and its on-screen state is cleared.
        /// </summary>
        private void SystemMemberOfflineMessageReceived(SystemMemberOfflineMessage systemMemberOfflineMessage)
        {
            DispatchHelper.DispatchIfNeeded(Application.Current, () =>
            {
                object systemId = string.Empty;

                systemMemberOfflineMessage.SerEvent.Properties.TryGetValue("member_id", out systemId);

                if (systemId == null || string.IsNullOrWhiteSpace(systemId.ToString()))
                {
                    return;
                }

                var serDataSources = DataSources.Where(ds => (ds?.Member?.ID ?? string.Empty).Equals(systemId.ToString()));
                foreach (var serDataSource in serDataSources)
                {
                    serDataSource.State = "Offline";
                    _workspaceManager.OnScreenDataSourceManager.SetDataSourceState(serDataSource.ID, false);
                }
            });
        }

        /// <summary>
        /// Alarms for sources that are not in the list are ignored. Only the first alarm's
        /// situation type can switch State, while alarm icons refresh whatever the alarm kind.
        /// </summary>
        private void AlarmStatusMessageReceived(AlarmStatusMessage msg)
        {
            var dataSource = FindDataSourceByID(msg.DataSourceID); // dataSource could be null - expected scenario
            if (dataSource != null)
            {
                if (msg.Alarms?.Any() == true)
                {
                    if (string.Equals(msg.Alarms[0].SituationType, "system/device_online"))
                    {
                        dataSource.State = "Online";
                    }
                    else if (string.Equals(msg.Alarms[0].SituationType, "system/device_offline"))
                    {
                        dataSource.State = "Offline";
                    }
                }

                //Refresh on screen alarm icons
                dataSource.RefreshAlarmStatus();
            }
        }

        /// <summary>
        /// Multi-site list built from repository members plus connected sites. Every entry whose
        /// name appears more than once is marked, so the view can tell them apart. The entries are
        /// then appended by name after All Sites. Example: two entries named "North" both get
        /// IsDuplicateName = true.
        /// </summary>
        private async Task BuildMultipleSiteFilterList(ObservableCollection<SystemFilterModel> siteFilterItems)
        {
            var members = (await Repository.GetMembersAsync())
                        .Select(member => new MultipleSiteSystemFilterModel(member.ID, member.Name, member.Host, true))
                        .ToList();

            // Get all connected sites
            var connectedSites = Repository.ConnectionStore.GetConnectedSites()
                                                            .Select(cn => new MultipleSiteSystemFilterModel(cn))
                                                            .ToList();
            members.AddRange(connectedSites);

            // The duplicate names are materialized with ToList before the loop, so marking entries
            // cannot disturb the grouping being enumerated.
            foreach (var duplicateName in members.GroupBy(x => x.Name)
                                                .Where(g => g.Count() > 1)
                                                .Select(y => y.Key)
                                                .ToList())
            {
                // Mark each duplicate so we can show it's fqdn later
                members.Where(s => s.Name == duplicateName).ForEach(x => x.IsDuplicateName = true);
            }

            // Append the combined names sorted by name
            siteFilterItems.AddRange(members.OrderBy(t => t.Name));
        }

        /// <summary>
        /// Builds an activate and a deactivate item for each relay, sorted by relay and then by
        /// action text. It returns whether any relays exist, and that result becomes
        /// ShowRelaysItem. RelayMenuItems is cleared first so the previous source's relays do not
        /// linger while the query runs.
        /// </summary>
        private async Task<bool> BuildRelayMenuItems(ISerDataSource selectedDataSource)
        {
            if (selectedDataSource == null)
            {
                return false;
            }

            RelayMenuItems = null;
            var relays = await GetRelays(selectedDataSource);

            if (relays == null || !relays.Any())
            {
                return false;
            }

            var menuItems = new List<SortableRelayMenuItem>();

            // Indexing starts at 1 for Relay #
            var index = 1;

            // The 10.0 API requires the relay object for the activate+deactivate calls
            foreach (var relay in relays)
            {
                // Only unnamed relays consume the counter. With relays [unnamed, "Door", unnamed],
                // the names become the relay text with 1, then "Door", then the relay text with 2.
                var relayName = string.IsNullOrEmpty(relay.Name) ? string.Format(PhoenixStrings.RelayText, index++) : relay.Name;
                var activateHeader = PhoenixStrings.ActivateRelayText;
                var activateText = $"{activateHeader} \"{relayName}\"";

                var activateRelayObj = new RelayMenuItem(relayName, activateHeader, relay.Id)
                {
                    Header = activateText,
                    Command = new AsyncDelegateCommand<ISerRelayOutput>(RelayActivate),
                    CommandParameter = relay
                };

                menuItems.Add(activateRelayObj);

                var deactivateHeader = PhoenixStrings.DeactivateRelayText;
                var deactivateText = $"{deactivateHeader} \"{relayName}\"";

                var deactivateRelayObj = new RelayMenuItem(relayName, deactivateHeader, relay.Id)
                {
                    Header = deactivateText,
                    Command = new AsyncDelegateCommand<ISerRelayOutput>(RelayDeactivate),
                    CommandParameter = relay
                };

                menuItems.Add(deactivateRelayObj);
            }

            // Items are ordered first by the relay comparer and then, within a relay, by the
            // action text using natural string ordering.
            var contextRelays = menuItems.OrderBy(r => r, new SortableRelayMenuItemComparer()).ThenBy(r => r.SortCriteria.Action, new StringNaturalComparer())
                                        .ToList();

            RelayMenuItems = contextRelays;

            return relays?.Count() > 0;
        }

        /// <summary>
        /// Single-site version of the site list: members plus connected sites sorted by name, with
        /// no duplicate marking.
        /// </summary>
        private async Task BuildSiteFilterList(ObservableCollection<SystemFilterModel> siteFilterItems)
        {
            var members = (await Repository.GetMembersAsync()).Select(member => new SystemFilterModel(member.ID, member.Name, true))
                                                                .ToList();

            var connectedSites = Repository.ConnectionStore.GetConnectedSites()
                                                            .Select(cn => new SystemFilterModel(cn))
                                                            .ToList();
            members.AddRange(connectedSites);

            siteFilterItems.AddRange(members.OrderBy(t => t.Name));
        }

        /// <summary>
        /// Stops the paged load and leaves the view in a not-loading state. Clearing LoadingText
        /// also triggers the navigation update in its setter.
        /// </summary>
        private void CancelCurrentDataSourceLoad()
        {
            _dataSourceLoadSubscription?.Dispose();
            _dataSourceLoadSubscription = null;
            _deferRefresh = false;
            LoadingText = null;
        }

        /// <summary>
        /// The old token is cancelled before the new source is created. A running reload therefore
        /// sees cancellation, and callers read _cancelRefresh afterwards to get the fresh token.
        /// </summary>
        private void CancelRefreshAllSourceListData()
        {
            _cancelRefresh.Cancel();
            _cancelRefresh = new CancellationTokenSource();
            CancelCurrentDataSourceLoad();
        }

        /// <summary>
        /// True when at least one saved filter of type SOURCE exists. It drives whether the
        /// clear-saved-filters entry is enabled and whether clearing runs.
        /// </summary>
        private bool CanClearSavedFilters()
        {
            var isAnySavedFilterSet = false;
            if (SavedFilterItems != null)
            {
                var savedFilterCount = SavedFilterItems.Any(t => t.Type == SavedFilterModelType.SOURCE);
                if (savedFilterCount)
                {
                    isAnySavedFilterSet = true;
                }
            }

            return isAnySavedFilterSet;
        }

        /// <summary>
        /// The parameter is an object array from a MultiBinding, where index 1 is the export mode
        /// text. Custom export needs a selected streamable source that is recorded and has clips.
        /// Any other mode needs one that is recording now and has clips.
        /// </summary>
        private bool CanExecuteQuickExportCommand(object obj)
        {
            var showQuickExportItem = false;

            // In WPF 4.0, a null command parameters are sent to an instance of a MultiBinding converter.
            // That would result in a null obj for the input parameter of a relay command
            string commandParam = (string)((object[])obj)?.Get(1);
            if (string.IsNullOrEmpty(commandParam))
            {
                Log.Debug("CommandParameter is invalid.");
                return showQuickExportItem;
            }

            var selectedStreamableDataSources = TheSelectedStreamableDataSources;

            if (commandParam == PhoenixStrings.QuickExport_Custom_ContextMenuButton)
            {
                showQuickExportItem = selectedStreamableDataSources.Any(src => src.Recorded && src.HasClips);
            }
            else // same as "Quick Export Live"
            {
                showQuickExportItem = selectedStreamableDataSources.Any(src => src.Recording && src.HasClips);
            }

            return showQuickExportItem;
        }

        private bool CanExecuteToggleExpandCollapseAllCommand()
        {
            return !IsExpandCollapseAllInProgress;
        }

        /// <summary>
        /// True when any filter differs from its default: a site other than All Sites, any nonzero
        /// index, non-empty text, or a selected tag. An all-default filter cannot be saved.
        /// </summary>
        private bool CanSaveFilter()
        {
            if ((SiteFilterItem != FindSiteModelById("0"))
                || (StatusFilterItem != 0)
                || (TypeFilterItem != 0)
                || (RecordingFilterItem != 0)
                || (StreamingFilterItem != 0)
                || (OnScreenFilterItem != 0)
                || (OnboardStorageFilterItem != 0)
                || !string.IsNullOrEmpty(FilterText)
                || SelectedTags.Count != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Depth-first count of expanded versus collapsed expandable nodes, with the counters
        /// shared through ref. As soon as both counts are positive the state is mixed, so
        /// IsFolderViewExpanded becomes null and the walk stops. Example: root expanded gives
        /// (1,0), then a collapsed child gives (1,1), and the result is null.
        /// </summary>
        private void CheckIsExpandedState(TreeNodeModel model, ref int expandedItemsCount, ref int collapsedItemsCount)
        {
            if (!model.IsExpandable)
            {
                return;
            }

            if (model.IsExpanded)
            {
                expandedItemsCount++;
            }
            else
            {
                collapsedItemsCount++;
            }

            if (expandedItemsCount > 0 && collapsedItemsCount > 0)
            {
                IsFolderViewExpanded = null;
                return;
            }

            // Only children that are expandable and non-empty are counted, matching
            // ShouldCheckForIsExpandedState.
            var childrenToCheck = model.Children.Where(n => ShouldCheckForIsExpandedState(n));

            foreach (var child in childrenToCheck)
            {
                if (child.IsExpanded)
                {
                    expandedItemsCount++;
                }
                else
                {
                    collapsedItemsCount++;
                }

                if (expandedItemsCount > 0 && collapsedItemsCount > 0)
                {
                    IsFolderViewExpanded = null;
                    return;
                }

                if (child.Children != null && child.Children.Any())
                {
                    CheckIsExpandedState(child, ref expandedItemsCount, ref collapsedItemsCount);
                }
            }
        }

        /// <summary>
        /// Works out the tri-state IsFolderViewExpanded. A cheap pass over top-level nodes catches
        /// the common mixed case, and otherwise a full walk recounts from zero. If no node
        /// qualifies, both counts stay zero and the value becomes false.
        /// </summary>
        private void CheckTreeViewIsExpandedState()
        {
            //Quick check -> if an expandable item is found expanded, and then expandable item is found collapsed, then all is mixed!
            var expandedItemsCount = DataSourceTreeViewCollection.Count(d => ShouldCheckForIsExpandedState(d) && d.IsExpanded);
            var collapsedItemsCount = DataSourceTreeViewCollection.Count(d => ShouldCheckForIsExpandedState(d) && !d.IsExpanded);

            if (expandedItemsCount > 0 && collapsedItemsCount > 0)
            {
                IsFolderViewExpanded = null;
                return;
            }

            expandedItemsCount = 0;
            collapsedItemsCount = 0;

            //Long route check...
            foreach (var item in DataSourceTreeViewCollection.Where(n => ShouldCheckForIsExpandedState(n)))
            {
                CheckIsExpandedState(item, ref expandedItemsCount, ref collapsedItemsCount);

                if (expandedItemsCount > 0 && collapsedItemsCount > 0)
                {
                    IsFolderViewExpanded = null;
                    return;
                }
            }

            //At this point... either all expanded, all collapsed, or none...
            if (expandedItemsCount == 0)
            {
                IsFolderViewExpanded = false;
            }
            else if (collapsedItemsCount == 0)
            {
                IsFolderViewExpanded = true;
            }
        }

        /// <summary>
        /// Replaces each SOURCE entry with an EMPTY placeholder in place, keeping the list length
        /// and positions unchanged, then saves the list together with the current filter.
        /// </summary>
        private void ClearSavedFilterSets()
        {
            if (!CanClearSavedFilters())
            {
                return;
            }

            var numSavedFilters = _savedFilterItems.Count;
            for (var i = 0; i < numSavedFilters; ++i)
            {
                if (_savedFilterItems[i].Type == SavedFilterModelType.SOURCE)
                {
                    _savedFilterItems[i] = new SavedFilterModel(SavedFilterModelType.EMPTY);
                }
            }

            _workspaceManager.SaveFilters(_savedFilterItems.ConvertToSerSavedFilterList(), CurrentFilter.SerSavedFilter);

            NotifyPropertyChanged(nameof(SavedFilterItems));
        }

        private void ConfigurationSavedMessageReceived(ConfigurationSavedMessage msg)
        {
            NotifyPropertyChanged(nameof(IsMultiServerModeSelected));
        }

        /// <summary>
        /// Asks each listed source to refresh its data interfaces. IDs that are not in the list are
        /// ignored.
        /// </summary>
        private void DataInterfaceRefreshMessageReceived(DataInterfaceRefreshMessage msg)
        {
            var sources = DataSources;

            if (sources == null)
            {
                return;
            }

            RunAsync(sources.Where(ds => msg.DataSourceIDs.Contains(ds.ID)).ForEachAsync(ds => ds.RefreshDataInterfaces()));
        }

        /// <summary>
        /// Finds the repository's copy by ID and copies the edited model onto it when the message
        /// carries that model type, then refreshes its metadata. A different model type skips the
        /// copy but still refreshes.
        /// </summary>
        private void DataSourceChangedMessageReceived(DataSourceChangedMessage msg)
        {
            var dataSource = msg.DataSource;

            var sds = Repository.DataSources.Resources.FirstOrDefault(x => x != null && x.ID == dataSource.DataSourceID);

            if (sds != null)
            {
                // First update the SerDataSource
                var ixmeriaDataSource = dataSource as IxmeriaDataSourceModel;

                ixmeriaDataSource?.CopyTo(sds);

                RunAsync(sds.UpdateResourceMeta());
            }
        }

        /// <summary>
        /// Applies name and number edits to the repository's copy of the source. Only a name change
        /// triggers a metadata update.
        /// </summary>
        private void DataSourceModifiedMessageReceived(DataSourceModifiedMessage msg)
        {
            if (msg == null)
            {
                return;
            }

            var sds = Repository.DataSources.Resources.FirstOrDefault(x => x != null && x.ID == msg.DataSourceID);

            if (sds != null)
            {
                //Update our local DataSource Collection
                if (msg.HasNameChanged)
                {
                    sds.Name = msg.DataSourceName;
                    RunAsync(sds.UpdateResourceMeta());
                }

                if (msg.HasNumberChanged)
                {
                    sds.Number = msg.DataSourceNumber;
                }
            }
        }

        /// <summary>
        /// Marks a listed source offline and tells the on-screen manager. Unknown IDs are ignored,
        /// and the online handler below mirrors this behaviour.
        /// </summary>
        private void DataSourceOfflineMessageReceived(DataSourceOfflineMessage msg)
        {
            var dataSource = FindDataSourceByID(msg.DataSourceID);
            if (dataSource != null)
            {
                dataSource.State = "Offline";
                _workspaceManager.OnScreenDataSourceManager.SetDataSourceState(dataSource.ID, false);
            }
        }

        private void DataSourceOnlineMessageReceived(DataSourceOnlineMessage msg)
        {
            var dataSource = FindDataSourceByID(msg.DataSourceID);

            if (dataSource != null)
            {
                dataSource.State = "Online";
                _workspaceManager.OnScreenDataSourceManager.SetDataSourceState(dataSource.ID, true);
            }
        }

        /// <summary>
        /// Any change in the visible rows recomputes SelectionText.
        /// </summary>
        private void DataView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunAsync(UpdateSelectionText());
        }

        /// <summary>
        /// Sends the right-clicked source's ID, its number as text and its system ID to the map. A
        /// null nullable Number converts to an empty string.
        /// </summary>
        private void ExecuteCenterOnMapCommand(object o)
        {
            try
            {
                if (TheRightClickedDataSource != null)
                {
                    _messenger.Send(new CenterCameraOnMapMessage(TheRightClickedDataSource.ID,
                                                                 TheRightClickedDataSource.Number
                                                                                            .ToString(),
                                                                 TheRightClickedDataSource.SystemId));
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Resets every filter to its default in one batch, with deferral stopping each setter from
        /// refreshing. Clearing tags still schedules the debounced tag lookup, and a single
        /// FilterCollection runs at the end.
        /// </summary>
        private void ExecuteClearFilterCommand()
        {
            _deferRefresh = true;
            FilterText = null;
            SiteFilterItem = FindSiteModelById("0");
            StatusFilterItem = 0;
            RecordingFilterItem = 0;
            StreamingFilterItem = 0;
            OnScreenFilterItem = 0;
            OnboardStorageFilterItem = 0;
            TypeFilterItem = 0;

            if (SelectedTags.Any())
            {
                SelectedTags.Clear();
            }

            _deferRefresh = false;
            FilterCollection();
        }

        /// <summary>
        /// The visibility refresh is started but not awaited. e.Handled therefore uses the flags
        /// set by its synchronous part, and relay availability arrives only later.
        /// </summary>
        private void ExecuteContextMenuOpeningCommand(ContextMenuEventArgs e)
        {
            RunAsync(RefreshContextMenuVisibility());

            e.Handled = !ShowContextMenu;
        }

        private void ExecuteEditDataSourceCommand(object obj)
        {
            if (TheRightClickedDataSource != null && TheRightClickedDataSource.CanEdit)
            {
                _globalWindowManager.ShowEditDataSourceDialog(new IxmeriaDataSourceModel(TheRightClickedDataSource), false);
            }
            else
            {
                Log.Debug("DataSource Edit Link is missing.");
            }
        }

        private void ExecuteManageFolderTagsCommand()
        {
            var folderTagsViewModel = CommonViewModelLocator.Resolve<FolderTagsViewModel>();
            var tagWindowViewModel = new TagsWindowViewModel(null, _securityManager, _globalWindowManager, folderTagsViewModel)
            {
                SelectedTabIndex = 2 // FolderView Tab
            };

            _globalWindowManager.ShowTagsWindow(tagWindowViewModel);
        }

        private async void ExecuteOpenCameraConfigurationCommand(object obj)
        {
            try
            {
                var streamables = TheSelectedStreamableDataSources;

                if (streamables.Any())
                {
                    var firstBrowserLaunch = true;

                    foreach (var streamable in streamables)
                    {
                        try
                        {
                            Process.Start($"http://{(streamable.IP.IsIPv6() ? "[" + streamable.IP + "]" : streamable.IP)}");

                            if (firstBrowserLaunch)
                            {
                                firstBrowserLaunch = false;

                                // Give it a moment to start up.
                                await Task.Delay(750);
                            }
                        }
                        catch (Exception e)
                        {
                            Log.DebugException(e);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private async void ExecuteOpenDranetiaToolsCommand(object obj)
        {
            try
            {
                if (TheRightClickedDataSource != null)
                {
                    await _dranetiaToolsManager.Open(TheRightClickedDataSource);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Element 0 is a UI element used to find the owner window, and element 1 is the export
        /// mode. Both are passed with the current time and the streamable selection.
        /// </summary>
        private void ExecuteQuickExportCommand(object obj)
        {
            //0 is the WPF window, 1 is the CommandParameter
            Window ownerWindow = Window.GetWindow(((object[])obj)?.Get(0) as UIElement);
            string commandParam = (string)((object[])obj)?.Get(1);
            var selectedStreamableDataSources = TheSelectedStreamableDataSources;

            QuickExportHelper.ExecuteQuickExportFromContextMenu(_globalWindowManager,
                                                                ownerWindow,
                                                                _securityManager,
                                                                _dispatcher,
                                                                commandParam,
                                                                DateTime.Now,
                                                                selectedStreamableDataSources.ToList());
        }

        /// <summary>
        /// Cancels any running reload, then starts a new one with the fresh token.
        /// </summary>
        private void ExecuteRefreshSourceListCommand()
        {
            CancelRefreshAllSourceListData();
            RunAsync(RefreshAllSourceListDataAsync(_cancelRefresh.Token));
        }

        /// <summary>
        /// Applies the saved filter at SavedFilterItem to every filter property in one batch. The
        /// finally block makes sure deferral is cleared and one refresh runs even if applying a
        /// value throws.
        /// </summary>
        private void ExecuteSelectedFilter()
        {
            _deferRefresh = true;
            try
            {
                var appliedFilter = SavedFilterItems[SavedFilterItem].SerSavedFilter;

                FilterText = appliedFilter.FilterText;
                SiteFilterItem = FindSiteModelById(appliedFilter.SiteIdFilter);
                StatusFilterItem = appliedFilter.StatusFilter;
                RecordingFilterItem = appliedFilter.RecordingFilter;
                StreamingFilterItem = appliedFilter.StreamingFilter;
                OnScreenFilterItem = appliedFilter.OnScreenFilter;
                OnboardStorageFilterItem = appliedFilter.OnboardStorageFilter;
                TypeFilterItem = appliedFilter.TypeFilter;
                PopulateSelectedTags(appliedFilter.TagIDs);
            }
            finally
            {
                _deferRefresh = false;
                FilterCollection();
            }
        }

        /// <summary>
        /// Handles a choice in the saved-filter menu: NEW saves the current filters, SOURCE applies
        /// a saved one, and CLEAR_FILTERS clears them, while other types do nothing. The selection
        /// then returns to 0 so the same entry can be picked again. A negative index is first
        /// clamped to 0.
        /// </summary>
        private void ExecuteSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            if (SavedFilterItem <= 0)
            {
                SavedFilterItem = 0;
            }

            // When the event carries no added item, the entry at the current index is used
            // instead.
            var item = (e == null || e.AddedItems == null || e.AddedItems.Count == 0)
                    ? _savedFilterItems[SavedFilterItem]
                    : (SavedFilterModel)e.AddedItems[0];

            if (item == null)
            {
                return;
            }

            if (item.Type == SavedFilterModelType.NEW)
            {
                SaveNewFilter();
            }
            else if (item.Type == SavedFilterModelType.SOURCE)
            {
                ExecuteSelectedFilter();
            }
            else if (item.Type == SavedFilterModelType.CLEAR_FILTERS)
            {
                ClearSavedFilterSets();
            }

            // After we have handled the ask to do something, we reset the selection back to None(0)
            if (SavedFilterItem != 0)
            {
                SavedFilterItem = 0;
            }
        }

        /// <summary>
        /// Sending is allowed when the repository holds a streamer/recorder device or, failing
        /// that, any UI or monitor device, and an error dialog is shown otherwise. A null device
        /// list yields null and falls through to the second check.
        /// </summary>
        private async void ExecuteSendDataSourceCommand(object obj)
        {
            try
            {
                bool? okToContinue = _securityManager.Repository.Devices.Resources?.Any(dev =>
                                        dev.DeviceType == DeviceType.STREAMER_RECORDER);

                if (okToContinue != true)
                {
                    var mcDevs = await _securityManager.Repository.Devices.GetUiAndMonitorDevicesAsync();
                    okToContinue = mcDevs.Any();
                }

                if (okToContinue != true)
                {
                    var vm = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.NoDestinationsFound);
                    _globalWindowManager.ShowErrorDialog(vm);
                    return;
                }

                if (TheRightClickedDataSource != null)
                {
                    _sendToHelper.SendDataSourceToSavedViewLauncher(TheRightClickedDataSource, SavedViewLauncherPosition.PRIME);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void ExecuteShowTagsCommand(object obj)
        {
            var folderTagsViewModel = CommonViewModelLocator.Resolve<FolderTagsViewModel>();
            var tagWindowViewModel = new TagsWindowViewModel(TheSelectedStreamableDataSources.ToList(), _securityManager, _globalWindowManager,
                                                            folderTagsViewModel);

            _globalWindowManager.ShowTagsWindow(tagWindowViewModel);
        }

        /// <summary>
        /// Ctrl+double-click does nothing. In the tree, a selected data source node loads into the
        /// next free cell. In the grid, scrollbar double-clicks are ignored, and the last
        /// streamable selected source is loaded.
        /// </summary>
        private void ExecuteSourceListPreviewMouseDblClkCommand(MouseEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Multiselect scenario - does not load anything in cell or map
                return;
            }

            if (e.Source is TreeView treeView && treeView.SelectedItem is DataSourceTreeNodeModel)
            {
                var seDataSource = ((DataSourceTreeNodeModel)treeView.SelectedItem).DataSource;

                _workspaceManager.LoadCellSourceInNextAvailableCell(seDataSource, sourceTrigger: LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK);
                return;
            }

            if (e.OriginalSource is ScrollViewer)
            {
                return; //ignore scrollbar double-click
            }

            if (e.Source is DataGrid dataGrid && ((DependencyObject)e.OriginalSource).FindVisualParent<ScrollBar>() == null)
            {
                var streamables = TheSelectedStreamableDataSources;
                if (streamables.Any())
                {
                    var toLaunch = streamables.Last();

                    _workspaceManager.LoadCellSourceInNextAvailableCell(toLaunch, sourceTrigger: LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK);
                }
            }
        }

        /// <summary>
        /// Finds the nearest visual ancestor whose DataContext is a data source. If that source is
        /// not in the current selection, the selection list is cleared and SelectedDataSource is
        /// set to it, so the menu acts on what was clicked.
        /// </summary>
        private void ExecuteSourceListPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            //Added the mouse right click so the context menu will highlight the datasource
            FrameworkElement dataSourceElement = (e.OriginalSource as FrameworkElement).FindVisualParent<FrameworkElement>(fe => fe.DataContext is ISerDataSource);

            _rightClickedDataSource = dataSourceElement?.DataContext as ISerDataSource;

            // WPF DataGrid does not make _rightClickedDataSource the SelectedItem when right click occurs.
            // Make datagrid consistent by selecting the right clicked datasource if it's not already part of the selection set.
            try
            {
                if (_rightClickedDataSource != null && !SelectedDataSources.Contains(_rightClickedDataSource))
                {
                    SelectedDataSources.Clear();
                    SelectedDataSource = _rightClickedDataSource;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Copies the multi-selector's whole selection into SelectedDataSources. Events raised by
        /// other sources are ignored.
        /// </summary>
        private void ExecuteSourceListSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            //Save the datasource selection
            if (e.Source is MultiSelector multiSelector)
            {
                SelectedDataSources.Clear();
                SelectedDataSources.AddRange(multiSelector.SelectedItems.Cast<ISerDataSource>());
                RunAsync(UpdateSelectionText());
            }
        }

        /// <summary>
        /// Clicks on the expander arrow are left to WPF. A click elsewhere on an item with children
        /// toggles its expansion, so a single click opens a folder.
        /// </summary>
        private void ExecuteSourceTreeViewPreviewMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            //If the ToggleButton (Expand/Collapse arrow) was clicked, let WPF take care of it building the children nodes
            if ((args.OriginalSource as FrameworkElement).FindVisualParent<ToggleButton>() != null)
            {
                args.Handled = false;
                return;
            }

            //If an expandable item was single-clicked, then expand it by flipping it's IsExpanded value
            if ((args.OriginalSource as FrameworkElement).FindVisualParent<TreeViewItem>() is TreeViewItem treeViewItem &&
                treeViewItem.HasItems)
            {
                treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
            }
        }

        /// <summary>
        /// Records the right-clicked tree source, which is null for folder nodes. For a data source
        /// node outside the current selection, the tree selection is cleared and the clicked item
        /// is selected.
        /// </summary>
        private void ExecuteSourceTreeViewPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = (e.OriginalSource as FrameworkElement).FindVisualParent<TreeViewItem>();

            _rightClickedTreeDataSource = (treeViewItem?.DataContext as DataSourceTreeNodeModel)?.DataSource;

            //Prepare the selection context...
            if (!(treeViewItem?.DataContext is DataSourceTreeNodeModel dataSourceTreeNodeModel))
            {
                return;
            }

            // WPF TreeView does not make _rightClickedTreeDataSource the SelectedItem when right click occurs.
            // We need to do this to make the context menu options clearer.
            // Wipe out the current selection if the new right click selection is not already part of the existing selection
            if (!SelectedTreeViewItems.Contains(dataSourceTreeNodeModel))
            {
                SelectedTreeViewItems.Clear();
                treeViewItem.IsSelected = true;
            }
        }

        private void ExecuteToggleDataSourceViewCommand()
        {
            ShowFolderView = !ShowFolderView;
        }

        /// <summary>
        /// Picks the target from the current tri-state: false expands everything, true collapses
        /// everything, and null leaves shouldExpand false so everything collapses. The in-progress
        /// flag disables the command and makes expand/collapse events skip the state check while
        /// every node is set.
        /// </summary>
        private void ExecuteToggleExpandCollapseAllCommand()
        {
            IsExpandCollapseAllInProgress = true;
            try
            {
                //If all TreeNodes are either collapsed or mixed-state, then expand all, else collapse all
                var shouldExpand = false;
                if (IsFolderViewExpanded != null)
                {
                    shouldExpand = !IsFolderViewExpanded.Value;
                }

                SetExpandedStateInModel(DataSourceTreeViewCollection, shouldExpand);
                IsFolderViewExpanded = shouldExpand;
            }
            finally
            {
                IsExpandCollapseAllInProgress = false;
            }
        }

        /// <summary>
        /// Ignored during expand/collapse-all. Otherwise the state check runs after the debounce,
        /// and the expanded handler below does the same.
        /// </summary>
        private void ExecuteTreeViewItemCollapsedCommand(EventArgs obj)
        {
            if (IsExpandCollapseAllInProgress)
            {
                return;
            }

            _checkTreeViewExpandedStateDelayer.Execute(() => { CheckTreeViewIsExpandedState(); });
        }

        private void ExecuteTreeViewItemExpandedCommand(EventArgs obj)
        {
            if (IsExpandCollapseAllInProgress)
            {
                return;
            }

            _checkTreeViewExpandedStateDelayer.Execute(() => { CheckTreeViewIsExpandedState(); });
        }

        /// <summary>
        /// Central refresh after a filter change, which does nothing while deferred or after
        /// Cleanup. The view is refreshed first because LoadTreeList builds the tree from the rows
        /// DataView now shows.
        /// </summary>
        private void FilterCollection()
        {
            if (DataView != null && !_deferRefresh)
            {
                DataView.Refresh();
                RunAsync(UpdateSelectionText());

                UpdateCurrentFilter();

                RunAsync(LoadTreeList());
            }
        }

        /// <summary>
        /// Returns the first source with that ID, or null when there is none or DataSources is
        /// null.
        /// </summary>
        private ISerDataSource FindDataSourceByID(string dataSourceId)
        {
            return DataSources?.FirstOrDefault(ds => ds.ID == dataSourceId);
        }

        /// <summary>
        /// Before the site list exists, this returns a new All Sites model with ID "0". A null id
        /// maps to that entry in the list. An unknown id yields null, which OnFilter treats as no
        /// site filter.
        /// </summary>
        private SystemFilterModel FindSiteModelById(string id)
        {
            if (SiteFilterItems == null)
            {
                return new SystemFilterModel("0", PhoenixStrings.AllSitesFilter, true);
            }

            if (id == null)
            {
                return SiteFilterItems.FirstOrDefault(m => m.Id == "0");
            }

            return SiteFilterItems.FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Returns at once, and the debounced action does the work. It replaces
        /// SelectedTagDataSourceIds with the IDs of sources carrying the selected tags, then
        /// optionally refilters. With no tags selected the set is left alone, because OnFilter
        /// ignores it then.
        /// </summary>
        private void RefreshSelectedTagDataSourceIdsAsync(bool doFilterCollection)
        {
            _getDatasourceFromTagsDelayer.Execute(async () =>
            {
                if (SelectedTags?.Any() == true)
                {
                    var serDataSources = await Repository.DataSources.GetDataSourcesByTagAsync(SelectedTags.Select(t => t.ToString()).ToList());

                    SelectedTagDataSourceIds.Clear();
                    serDataSources.ForEach((ds) => SelectedTagDataSourceIds.TryAdd(ds.ID));
                }

                if (doFilterCollection)
                {
                    FilterCollection();
                }
            });
        }

        /// <summary>
        /// Applies CurrentFilter to the filter properties in one batch. A null filter is replaced
        /// by an empty one and nothing else happens. Empty text is not applied, so the current text
        /// stays. The closing tag lookup refilters after its debounce rather than at once.
        /// </summary>
        private void InitCurrentFilter()
        {
            if (CurrentFilter == null || CurrentFilter.SerSavedFilter == null)
            {
                CurrentFilter = new SavedFilterModel(new SerSavedFilter());
                return;
            }

            _deferRefresh = true;
            try
            {
                if (CurrentFilter.FilterText != null && CurrentFilter.FilterText.Length > 0)
                {
                    FilterText = CurrentFilter.FilterText;
                }

                SiteFilterItem = FindSiteModelById(CurrentFilter.SiteIdFilter);
                StatusFilterItem = CurrentFilter.StatusFilter;
                RecordingFilterItem = CurrentFilter.RecordingFilter;
                StreamingFilterItem = CurrentFilter.StreamingFilter;
                OnScreenFilterItem = CurrentFilter.OnScreenFilter;
                OnboardStorageFilterItem = CurrentFilter.OnboardStorageFilter;
                TypeFilterItem = CurrentFilter.TypeFilter;
                PopulateSelectedTags(CurrentFilter.TagIDs);
            }
            finally
            {
                _deferRefresh = false;
                RefreshSelectedTagDataSourceIdsAsync(true);
            }
        }

        /// <summary>
        /// Starts the paged load by clearing the list and dropping any earlier load subscription.
        /// Pages are observed on the UI dispatcher so their handlers can change bound collections.
        /// </summary>
        private void LoadDataSources()
        {
            DataSources.Clear();

            CancelCurrentDataSourceLoad();

            var dsResult = Repository.DataSources.GetAllDataSourcesAsync();

            _dataSourceLoadSubscription = dsResult.Observable.ObserveOn(_dispatcher.UnderlyingDispatcher, DispatcherPriority.Normal)
                                                                .Subscribe(OnNextDataSourcePageLoaded, OnDataSourceLoadError, OnAllDataSourcesLoaded);
        }

        /// <summary>
        /// Rebuilds the site filter list from scratch and reads the export permission. Any failure
        /// is logged, and the list still holds All Sites. The saved site ID, or "0" when empty,
        /// then picks the selected site, whose setter runs FilterCollection.
        /// </summary>
        private async Task LoadSystemsAsync()
        {
            var siteFilterItems = new ObservableCollection<SystemFilterModel>
            {
                new SystemFilterModel("0", PhoenixStrings.AllSitesFilter, true)
            };

            try
            {
                if (IsMultiServerModeSelected)
                {
                    await BuildMultipleSiteFilterList(siteFilterItems);
                }
                else
                {
                    await BuildSiteFilterList(siteFilterItems);
                }

                ShowQuickExportItem = await _securityManager.Repository.HasAddExportPermission();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            SiteFilterItems = siteFilterItems;

            SiteFilterItem = FindSiteModelById(!string.IsNullOrEmpty(CurrentFilter?.SiteIdFilter) ? CurrentFilter.SiteIdFilter : "0");
        }

        /// <summary>
        /// Rebuilds the folder tree from connected systems, all folder tags and the rows DataView
        /// currently shows. Old nodes are disposed before being cleared. Saved folder state is
        /// passed only when it is non-empty. With no tags the tree stays empty.
        /// </summary>
        private async Task LoadTreeList()
        {
            bool isCurrentFilterEmpty = CurrentFilter.IsEmptyFilter();

            List<ISerSystem> systems = Repository.ConnectionStore.GetConnectedSystems();
            IList<ISerTag> allTags = await Repository.GetAllFolderTags();

            DataSourceTreeViewCollection.ForEach((node) => node.Dispose());
            DataSourceTreeViewCollection.Clear();

            if (allTags != null && allTags.Count > 0)
            {
                IDictionary<string, FolderTagState> savedState = null;
                if (_workspaceManager.SavedFolderTagState != null && _workspaceManager.SavedFolderTagState.Count > 0)
                {
                    savedState = _workspaceManager.SavedFolderTagState;
                }

                var rootNodes = _treeViewManager.TreeViewBuilder.BuildTreeView(systems,
                                                                               allTags,
                                                                               DataView.Cast<ISerDataSource>().ToList(),
                                                                               true,
                                                                               isCurrentFilterEmpty,
                                                                               true,
                                                                               savedState).ToList();
                // In single-site mode the builder's wrapper root is dropped, and its children
                // become the top level.
                if (!IsMultiServerModeSelected && rootNodes.Count > 0)
                {
                    // The default root allows you to control tag selection for which members will show in the full tree (when multiserver mode on)
                    // For a single sever site we add a TreeView wrapper to our collection to mimic the multiserver mode, but
                    // we remove the special root node and just display the tags/DS under it.
                    rootNodes = rootNodes[0].Children.ToList();
                }

                foreach (var n in rootNodes)
                {
                    DataSourceTreeViewCollection.Add(n);
                }
            }

            // With allTags null the lifted comparison is false, so the no-tags panel stays hidden
            // when tags could not be read.
            ShowNoTagsPanel = allTags?.Count <= 0;

            // Keep an in memory cache of the tree view children for when
            // the Workview Tab is selected from a backed out Cell launch
            _workspaceManager.DataSourceTreeViewCollection = DataSourceTreeViewCollection;
            NotifyPropertyChanged(nameof(DataSourceTreeViewCollection));
        }

        /// <summary>
        /// On the workspace-loaded notification, this refreshes tags, loads saved filters,
        /// optionally restores the last used filter, and applies it through InitCurrentFilter.
        /// _haveWeLoadedFilters is set first so that UpdateCurrentFilter starts copying and saving
        /// the live filters.
        /// </summary>
        private void NotificationMessageReceived(NotificationMessage notificationMessage)
        {
            if (notificationMessage == null)
            {
                return;
            }

            if (notificationMessage.Notification == Constants.WorkspaceManagerLoadedMessage)
            {
                _userLoggedOff = false;

                RunAsync(RefreshTags());

                // get saved filters
                SavedFilterItems = SavedFilterHelper.LoadFilters(_workspaceManager.SavedFilters).ToObservableCollection();

                if (Settings.Default.LoadLastUsedFilterOnLogin)
                {
                    CurrentFilter = new SavedFilterModel(_workspaceManager.CurrentFilter);
                }

                if (_savedFilterItems.Count == 0)
                {
                    SavedFilterItems = SavedFilterHelper.LoadFilters(_workspaceManager.SavedFilters).ToObservableCollection();
                    _workspaceManager.SaveFilters(_savedFilterItems.ConvertToSerSavedFilterList(), CurrentFilter?.SerSavedFilter);
                }

                _haveWeLoadedFilters = true;
                InitCurrentFilter();

                NotifyPropertyChanged(nameof(IsUserLocalAdmin));
                NotifyPropertyChanged(nameof(ShowFolderView));
            }
        }

        /// <summary>
        /// Final load callback, ignored after logoff. Clearing deferral, which has been true since
        /// construction or a reload, lets later filter changes refresh the view. Selection text,
        /// filter and tree are then refreshed.
        /// </summary>
        private void OnAllDataSourcesLoaded()
        {
            //Task could add more to sources collection even if user logged off.  Don't allow that.
            if (_userLoggedOff)
            {
                return;
            }

            _deferRefresh = false;
            LoadingText = null;

            RunAsync(UpdateSelectionText());
            RunAsync(RefreshDataViewFilter());
            RunAsync(LoadTreeList());
        }

        /// <summary>
        /// A failed load clears deferral and loading text like a finished one. Only a
        /// TimeoutException shows the dialog, which compares the count loaded so far with the last
        /// total estimate.
        /// </summary>
        private void OnDataSourceLoadError(Exception ex)
        {
            Log.Error("DataSources failed to load", ex);
            _deferRefresh = false;
            LoadingText = null;

            // Timeout messaging only if internal library throws
            if (ex is TimeoutException)
            {
                ShowDataSourcesTimeoutDialog(_lastTotalDataSourceEstimate);
            }
        }

        /// <summary>
        /// Predicate for DataView: any failing rule hides the row, and the text match comes last.
        /// Non-data-source items and disabled sources are always hidden.
        /// </summary>
        private bool OnFilter(object item)
        {
            var mc = item as ISerDataSource;

            if (mc == null)
            {
                return false;
            }

            if (mc.Enabled == false)
            {
                return false;
            }

            // Site ID "0" means all sites. An aggregated site keeps aggregated sources from that
            // member. A plain site keeps non-aggregated sources with that system ID.
            if (SiteFilterItem != null && SiteFilterItem.Id != "0")
            {
                if (SiteFilterItem.IsAggregated)
                {
                    if (!mc.IsAggregated || mc.Member?.ID != SiteFilterItem.Id)
                    {
                        return false;
                    }
                }
                else
                {
                    if (mc.IsAggregated || mc.SystemId != SiteFilterItem.Id)
                    {
                        return false;
                    }
                }
            }

            if (SelectedTags.Any() && !SelectedTagDataSourceIds.Contains(mc.ID))
            {
                return false;
            }

            // Type index 1 keeps PTZ sources only, and index 2 keeps fixed sources only.
            if ((TypeFilterItem == 1 && !mc.IsPTZ) || (TypeFilterItem == 2 && mc.IsPTZ))
            {
                return false;
            }

            // Status index 1 hides online sources, keeping offline ones, and index 2 hides offline
            // sources. The State comparison ignores case.
            if ((StatusFilterItem == 1 && string.Compare(mc.State, "Online", StringComparison.OrdinalIgnoreCase) == 0) ||
                (StatusFilterItem == 2 && string.Compare(mc.State, "Offline", StringComparison.OrdinalIgnoreCase) == 0))
            {
                return false;
            }

            // For recording and streaming alike, index 1 keeps sources that are not recording or
            // capturing, and index 2 keeps those that are.
            if ((RecordingFilterItem == 1 && mc.Recording) || (RecordingFilterItem == 2 && !mc.Recording))
            {
                return false;
            }

            if ((StreamingFilterItem == 1 && mc.Capturing) || (StreamingFilterItem == 2 && !mc.Capturing))
            {
                return false;
            }

            // On-screen index 1 keeps sources not on screen, and index 2 keeps sources on screen.
            // For onboard storage, index 1 keeps sources with edge storage and index 2 keeps those
            // without.
            var onScreen = _workspaceManager.OnScreenDataSourceManager.IsDataSourceOnScreen(mc.ID);
            if ((OnScreenFilterItem == 2 && !onScreen) || (OnScreenFilterItem == 1 && onScreen))
            {
                return false;
            }

            if ((OnboardStorageFilterItem == 1 && !mc.SupportsEdgeStorage) ||
                (OnboardStorageFilterItem == 2 && mc.SupportsEdgeStorage))
            {
                return false;
            }

            // Empty text and these match-everything patterns skip the regex. Otherwise a row
            // passes when the regex matches its number, name, embedded device model or IP, with
            // nulls matched as empty strings. For example, "10" matches number 210 or IP 10.0.0.5.
            if (string.IsNullOrEmpty(FilterText) || FilterText.Equals("^") || FilterText.Equals("^.") || FilterText.Equals("^.*") ||
                FilterText.Equals(".") || FilterText.Equals(".*"))
            {
                return true;
            }
            var flt = false;

            var reg = RegExp;

            try
            {
                if (reg != null)
                {
                    flt = reg.IsMatch(!mc.Number.HasValue
                                        ? ""
                                        : mc.Number
                                            .GetValueOrDefault()
                                            .ToString()) || reg.IsMatch(mc.Name ?? "") || reg.IsMatch(mc.EmbeddedDevice?.Model ?? "") ||
                        reg.IsMatch(mc.IP ?? "");
                }
            }
            catch (Exception)
            {
                flt = false;
            }

            return flt;
        }

        /// <summary>
        /// Handles each loaded page. Progress is a whole percent: 250 retrieved of 1000 gives 25,
        /// and without a total the page's own count is used, giving 100. Sources passing
        /// ShouldAddDataSourceToSourceList are appended. Those whose member exists and is in
        /// neither WARNING nor ERROR state first get State "Offline".
        /// </summary>
        private void OnNextDataSourcePageLoaded(PageData<ISerDataSource> page)
        {
            var totalItems = page?.TotalItems;
            var totalEstimate = totalItems ?? page.ItemsRetrieved;
            var progress = totalEstimate > 0 ? 100 * page.ItemsRetrieved / totalEstimate : 100;

            LoadingText = string.Format(PhoenixStrings.SourceListLoadingMessage, progress);

            var pageData = page.Data.Where(ds => ds.ShouldAddDataSourceToSourceList()).ToList();
            foreach (var serDataSource in pageData.Where(serDataSource => serDataSource?.Member != null &&
                                                                          serDataSource.Member.State != MemberState.WARNING &&
                                                                          serDataSource.Member.State != MemberState.ERROR))
            {
                serDataSource.State = "Offline";
            }

            DataSources.AddRange(pageData);
            _lastTotalDataSourceEstimate = page.TotalItems ?? 0;
        }

        private void OnVideoAdded(OnScreenDataSource dataSourceAdded)
        {
            OnVideoStreamingStatusChanged(dataSourceAdded, true);
        }

        private void OnVideoRemoved(OnScreenDataSource dataSourceRemoved)
        {
            OnVideoStreamingStatusChanged(dataSourceRemoved, false);
        }

        /// <summary>
        /// A source added to or removed from screen refilters the view only while the on-screen
        /// filter is active.
        /// </summary>
        private void OnVideoStreamingStatusChanged(OnScreenDataSource dataSourceChanged, bool isStreaming)
        {
            if (OnScreenFilterItem > 0)
            {
                RefreshDataViewFilter();
            }
        }

        /// <summary>
        /// Rebuilds SelectedTags from saved tag names, selecting every tag that shares a name.
        /// Names with no match are dropped, and so are all names if tags have not loaded yet.
        /// </summary>
        private void PopulateSelectedTags(IList<string> tagsNames)
        {
            SelectedTags.Clear();

            if (tagsNames != null && tagsNames.Any() && _tagsLookupByName != null)
            {
                var newSelectedTags = new List<CollapsedIXMERIATagsModel>();
                foreach (var t in tagsNames)
                {
                    if (_tagsLookupByName.Contains(t))
                    {
                        newSelectedTags.AddRange(_tagsLookupByName[t].ToList());
                    }
                }

                SelectedTags.AddRange(newSelectedTags);
            }
        }

        /// <summary>
        /// Full reload: clears bookmarks and on-screen tracking, starts the repository refresh with
        /// bookmarks reloaded after it, and starts the paged load. It then reloads tags and the
        /// tag-based IDs. Unless the load was cancelled, it rebuilds the site list and queries
        /// streams. Exceptions, including cancellation, are logged and stop the load, and the
        /// navigation update always runs.
        /// </summary>
        private async Task RefreshAllSourceListDataAsync(CancellationToken cancelToken)
        {
            // The loading message is not shown when the system carries the name tested here.
            if (!string.Equals(SerSystem?.Name, "mockSystem"))
            {
                LoadingText = PhoenixStrings.SourceListDefaultLoadingMessage;
            }

            try
            {
                // The expectation (at least for IXMERIA is this) is that bookmarks should be cleared out.
                // We may need to revisit this in the future if IXMERIA changes.  Since multi-server is not
                // really a supported use case in Prime, we should be fine for now.
                _bookmarkManager.Bookmarks.Clear();
                _workspaceManager.OnScreenDataSourceManager.Clear();

                // After we have cleared out the bookmarks and video window locators,
                // we load stuff up again.

                cancelToken.ThrowIfCancellationRequested();

                //This is the monolithic query of the system.
                RunAsync(Repository.DataSources.Refresh(cancelToken).Task.ContinueWith((t) => _bookmarkManager.LoadBookmarks(cancelToken)));

                LoadDataSources();
                await RefreshTags();

                cancelToken.ThrowIfCancellationRequested();

                RefreshSelectedTagDataSourceIdsAsync(true);

                // A null subscription means CancelCurrentDataSourceLoad ran in the meantime, for
                // example from a newer reload, so the rest is skipped.
                if (_dataSourceLoadSubscription == null || cancelToken.IsCancellationRequested)
                {
                    return;
                }

                await LoadSystemsAsync();

                _workspaceManager.OnScreenDataSourceManager.QueryAllStreams();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                CancelCurrentDataSourceLoad();
            }
            finally
            {
                _navigationManager.UpdateSelectedCellSerDataSource();
            }
        }

        /// <summary>
        /// Recomputes each context-menu flag for the right-clicked source and the current
        /// selection. The relay query is awaited last, so its flag can change after the menu's
        /// first visibility check. Errors are logged.
        /// </summary>
        private async Task RefreshContextMenuVisibility()
        {
            try
            {
                NotifyPropertyChanged(nameof(ShowCenterOnMapItem));
                ShowSendDataSourceItem = TheSelectedStreamableDataSources.Any() && _savedViewManager.HasLaunchRemoteViewsPermissions;
                NotifyPropertyChanged(nameof(ShowQuickExportItem));

                ShowEditDataSourceItem = TheRightClickedDataSource?.CanEdit ?? false;
                ShowTagsItem = TheRightClickedDataSource != null;

                ShowOpenCameraConfigurationItem = TheSelectedDataSources.Any() &&
                                                TheRightClickedDataSource != null &&
                                                TheRightClickedDataSource.IP.HasValue();
                ShowOpenDranetiaTools = TheRightClickedDataSource != null && _dranetiaToolsManager.AppExists;

                ShowRelaysItem = await BuildRelayMenuItems(TheRightClickedDataSource);

                await UpdateSelectionText();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Refreshes DataView on its own dispatcher at the given priority. A null view gives an
        /// already completed task, and errors from Refresh are logged rather than thrown.
        /// </summary>
        private Task RefreshDataViewFilter(DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (DataView == null)
            {
                return Task.CompletedTask;
            }

            return DispatcherWrapper.InvokeAsync(
                        () =>
                        {
                            try
                            {
                                DataView.Refresh();
                            }
                            catch (Exception ex)
                            {
                                Log.DebugException(ex);
                            }
                        },
                        DataView.Dispatcher,
                        priority,
                        true);
        }

        /// <summary>
        /// Loads tags and rebuilds the name lookup. Exceptions propagate to the caller.
        /// </summary>
        private async Task RefreshTags()
        {
            var tagProvider = new TagsProvider();
            var tags = await tagProvider.GetTags(_securityManager);

            Tags = tags;
            _tagsLookupByName = tags.ToLookup(t => t.Name);
        }

        /// <summary>
        /// Refreshes the tag-based source IDs, then hands the tag reload and tree rebuild to
        /// UIContext.ExecuteAsync.
        /// </summary>
        private void RefreshTagsMessageReceived(RefreshTagsMessage obj)
        {
            RefreshSelectedTagDataSourceIdsAsync(true);

            UIContext.ExecuteAsync(async () => await RefreshTags(), async () => await LoadTreeList());
        }

        /// <summary>
        /// Relay failures are only logged, so a failed activate or deactivate shows nothing in the
        /// UI.
        /// </summary>
        private async Task RelayActivate(ISerRelayOutput relay)
        {
            try
            {
                await relay.ActivateRelayAsync();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private async Task RelayDeactivate(ISerRelayOutput relay)
        {
            try
            {
                await relay.DeactivateRelayAsync();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Inserts the current filters as a new entry right after the fixed default entries. It
        /// then removes the entry pushed to index MAX_FILTER_COUNT + DEFAULT_FILTER_COUNT, keeping
        /// the list length unchanged, and saves. Nothing happens when all filters are at defaults.
        /// </summary>
        private void SaveNewFilter()
        {
            if (!CanSaveFilter())
            {
                return;
            }

            var newFilter = new SerSavedFilter();

            if (FilterText != null)
            {
                newFilter.FilterText = FilterText;
            }

            SetFilterProperties(newFilter);

            // insert the new filter after the default entries, remove an element at the end
            _savedFilterItems.Insert(SavedFilterHelper.DEFAULT_FILTER_COUNT, new SavedFilterModel(newFilter));
            _savedFilterItems.RemoveAt(SavedFilterHelper.MAX_FILTER_COUNT + SavedFilterHelper.DEFAULT_FILTER_COUNT);

            // save the list to settings
            _workspaceManager.SaveFilters(_savedFilterItems.ConvertToSerSavedFilterList(), CurrentFilter.SerSavedFilter);
        }

        /// <summary>
        /// Tag selection changes schedule the debounced lookup and refilter, except after logoff.
        /// </summary>
        private void SelectedTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_userLoggedOff)
            {
                // We get extraneous collection change events when we clear the collection during logoff
                return;
            }

            RefreshSelectedTagDataSourceIdsAsync(true);
        }

        private void SelectedTreeItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunAsync(UpdateSelectionText());
        }

        /// <summary>
        /// Recursively sets every expandable node and its descendants. Non-expandable nodes and
        /// their subtrees are skipped.
        /// </summary>
        private void SetExpandedStateInModel(IEnumerable<TreeNodeModel> nodes, bool isExpanded)
        {
            if (nodes == null)
            {
                return;
            }

            foreach (var node in nodes.Where(n => n.IsExpandable))
            {
                node.IsExpanded = isExpanded;

                SetExpandedStateInModel(node.Children, isExpanded);
            }
        }

        /// <summary>
        /// Copies the live filter state into a saved filter. An empty tag selection clears any
        /// existing tag list. The name is generated last so it reflects the values just set.
        /// FilterText is left for callers to set.
        /// </summary>
        private void SetFilterProperties(ISerSavedFilter newFilter)
        {
            if (SiteFilterItem != null)
            {
                newFilter.SiteIdFilter = SiteFilterItem.Id;
            }

            newFilter.StatusFilter = StatusFilterItem;
            newFilter.RecordingFilter = RecordingFilterItem;
            newFilter.StreamingFilter = StreamingFilterItem;
            newFilter.OnScreenFilter = OnScreenFilterItem;
            newFilter.OnboardStorageFilter = OnboardStorageFilterItem;

            newFilter.TypeFilter = TypeFilterItem;

            if (SelectedTags.Count > 0)
            {
                newFilter.TagIDs = new List<string>(SelectedTags.Select(t => t.ToString()));
            }
            else
            {
                newFilter.TagIDs?.Clear();
            }

            newFilter.Name = SavedFilterHelper.GenerateFilterName(newFilter);
        }

        /// <summary>
        /// Recomputes which saved-filter menu entries can be chosen after any filter-related
        /// property changes.
        /// </summary>
        private void SetSelectableSavedFilters()
        {
            foreach (var filter in SavedFilterItems)
            {
                switch (filter.Type)
                {
                    case SavedFilterModelType.CURRENT:
                    case SavedFilterModelType.DEFAULT:
                    case SavedFilterModelType.SOURCE:
                        filter.IsSelectable = true;
                        break;

                    case SavedFilterModelType.EMPTY:
                        // 'none' entries are always disabled
                        filter.IsSelectable = false;
                        break;

                    case SavedFilterModelType.NEW:
                        // enable/disable the "Save New Filter...' menu option on current filter state
                        filter.IsSelectable = CanSaveFilter();
                        break;

                    case SavedFilterModelType.CLEAR_FILTERS:
                        // enable/disable the "Clear Saved Filters" menu option on if there are any to clear
                        filter.IsSelectable = CanClearSavedFilters();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Folder roots can be expandable yet empty, and counting them would make the tree look
        /// mixed. Only expandable nodes that have children are therefore checked.
        /// </summary>
        private bool ShouldCheckForIsExpandedState(TreeNodeModel node)
        {
            //Included subsly to separate tag-filled nodes because folder view root has lots of empty children
            //and the empty children  can cause issues with summary expanded state determination
            return node.IsExpandable && node.Children.Count > 0;
        }

        /// <summary>
        /// The message compares the number of sources loaded so far with the expected total.
        /// </summary>
        private void ShowDataSourcesTimeoutDialog(int currentTotal)
        {
            var error = string.Format(PhoenixStrings.SourceListTimeoutText, DataSources.Count, currentTotal);
            var vm = new ErrorDialogViewModel(PhoenixStrings.SourceListTimeoutTitle, error, System.Net.HttpStatusCode.RequestTimeout.ToString());

            _globalWindowManager.ShowErrorDialog(vm);
        }

        /// <summary>
        /// Accepts drags that carry data source info view models or valid launch content, with a
        /// copy effect, and refuses everything else. Both branches mark the event handled.
        /// </summary>
        private void SourceList_DragEnter(DragEventArgs e)
        {

            if (e.Data.GetDataPresent(typeof(IList<DataSourceInfoViewModel>)) || e.IsValidLaunchContent())
            {
                IsDropTarget = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
            else
            {
                IsDropTarget = false;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void SourceList_DragLeave(DragEventArgs e)
        {
            if (IsDropTarget)
            {
                IsDropTarget = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The drop adds nothing to the list. It clears the drop highlight and resets the cursor
        /// override, or reports no effect when the drag was not accepted.
        /// </summary>
        private void SourceList_Drop(DragEventArgs e)
        {
            if (IsDropTarget)
            {
                IsDropTarget = false;
                e.Handled = true;
                CursorHelper.OverrideCursor(null);
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Filter-related property changes re-evaluate which saved-filter entries are selectable.
        /// </summary>
        private void SourceList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SiteFilterItem) ||
                e.PropertyName == nameof(StatusFilterItem) ||
                e.PropertyName == nameof(TypeFilterItem) ||
                e.PropertyName == nameof(RecordingFilterItem) ||
                e.PropertyName == nameof(StreamingFilterItem) ||
                e.PropertyName == nameof(OnScreenFilterItem) ||
                e.PropertyName == nameof(OnboardStorageFilterItem) ||
                e.PropertyName == nameof(FilterText) ||
                e.PropertyName == nameof(SelectedTags) ||
                e.PropertyName == nameof(SavedFilterItems))
            {
                SetSelectableSavedFilters();
            }
        }

        /// <summary>
        /// After the debounce, cancels any running reload, announces AnySystemConnected and starts
        /// a new full reload with the fresh token.
        /// </summary>
        private void OnConnectionsChanged()
        {
            _refreshAllDataDelayer.Execute(() =>
            {
                CancelRefreshAllSourceListData();
                NotifyPropertyChanged(nameof(AnySystemConnected));
                RunAsync(RefreshAllSourceListDataAsync(_cancelRefresh.Token));
            });
        }

        /// <summary>
        /// After each refresh, mirrors the live filters into CurrentFilter, but only once saved
        /// filters have loaded. They are saved only when the last used filter is restored on login.
        /// </summary>
        private void UpdateCurrentFilter()
        {
            if (!_haveWeLoadedFilters)
            {
                return;
            }

            SetFilterProperties(CurrentFilter.SerSavedFilter);
            CurrentFilter.FilterText = FilterText ?? string.Empty;

            // save to settings if needed
            if (Settings.Default.LoadLastUsedFilterOnLogin)
            {
                _workspaceManager.SaveFilters(_savedFilterItems.ConvertToSerSavedFilterList(), CurrentFilter.SerSavedFilter);
            }
        }

        /// <summary>
        /// Recomputes the status line on the view's dispatcher, and is skipped while no data
        /// sources are loaded. The filtered count is the number of hidden rows, so 100 loaded with
        /// 30 visible gives 70.
        /// </summary>
        private async Task UpdateSelectionText()
        {
            if (DataView == null || DataSources?.Any() != true)
            {
                return;
            }

            await DataView.Dispatcher.BeginInvoke(
                () =>
                {
                    var totalCount = DataSources.Count;
                    var filteredCount = totalCount - DataView.Count;

                    var selectedCount = TheSelectedDataSources.Count();

                    SelectionText = string.Format(PhoenixStrings.SourceListSelectionInfo, selectedCount, totalCount, filteredCount, totalCount);
                });
        }

        /// <summary>
        /// On login, clears the text filter and replaces each option list with a new instance. The
        /// notifications make bound selectors pick up the new lists.
        /// </summary>
        private void UserLogInMessageReceived(UserLoginMessage obj)
        {
            FilterText = null;

            StatusFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.OfflineFilter,
                PhoenixStrings.OnlineFilter
            };

            NotifyPropertyChanged(nameof(StatusFilterItems));

            RecordingFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotRecordingFilter,
                PhoenixStrings.RecordingFilter
            };

            NotifyPropertyChanged(nameof(RecordingFilterItems));

            StreamingFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotStreamingFilter,
                PhoenixStrings.StreamingFilter
            };

            NotifyPropertyChanged(nameof(StreamingFilterItems));

            OnScreenFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.NotOnScreenFilter,
                PhoenixStrings.OnScreenFilter
            };

            NotifyPropertyChanged(nameof(OnScreenFilterItems));

            OnboardStorageFilterItems = new ObservableCollection<string>
            {
                PhoenixStrings.NoFilter,
                PhoenixStrings.CameraStorageFilter,
                PhoenixStrings.NoCameraStorageFilter
            };

            NotifyPropertyChanged(nameof(OnboardStorageFilterItem));

            NotifyPropertyChanged(nameof(ShowFolderView));
            NotifyPropertyChanged(nameof(IsMultiServerModeSelected));
        }

        /// <summary>
        /// Only sets the flag. Data and filters stay until the next reload or Cleanup.
        /// </summary>
        private void UserLogoffMessageReceived(UserLogoffMessage msg)
        {
            _userLoggedOff = true;
        }
    }
}
