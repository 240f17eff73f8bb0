/*
 * Manages tags for a set of selected cameras (data sources) across one or more connected systems,
 * backing a tag-management window. A load builds two views: a filtered ListCollectionView of every
 * tag on every system, and Tags, the selected cameras' systems' tags merged by name and ownership.
 * SelectedTags is then rebuilt from the tags actually linked to the selected data sources, as a
 * union or an intersection depending on the Any/All selector. When no load is running, the user's
 * adds to and removes from SelectedTags become server link and unlink calls. Creating a tag first
 * sorts each system into one of three buckets: already has the tag, may create it, or has no
 * permission. Any change sets a flag that triggers one RefreshTagsMessage when the view is
 * unloaded.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.Shared.Util;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Tags
{
    public class TagsWindowViewModel : SeViewModelBase
    {
        /// <summary>
        /// These tab indexes pick the starting tab in LoadTagsWindow: the selected-cameras tab when
        /// data sources were passed in, otherwise the system tab.
        /// </summary>
        private const int SYSTEM_TAB_INDEX = 1;
        private const int SELECTED_CAMERAS_TAB_INDEX = 0;
        /// <summary>
        /// ExecuteSaveNewTag checks this limit before any repository call. A 65-character name
        /// shows a feedback message and creates nothing.
        /// </summary>
        private const int MAXIMUM_TAG_NAME_LENGTH = 64;

        private readonly ISecurityManager _securityManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        /// <summary>
        /// How long a feedback message stays visible. Each new message restarts this 3-second
        /// countdown from zero.
        /// </summary>
        private readonly static TimeSpan INITIAL_SPAN = TimeSpan.FromMilliseconds(3000);

        /// <summary>
        /// Holds the timer of the latest feedback message, so a newer message or Cleanup can stop
        /// it before it fires.
        /// </summary>
        private DispatcherTimer _feedbackTimer;

        private bool _isLoading;
        private bool _isViewLoaded;
        private ListCollectionView _tagsView;
        /// <summary>
        /// Set after any create, link, unlink, clear or delete. It is read and reset when
        /// IsViewLoaded turns false, to decide whether a RefreshTagsMessage is broadcast.
        /// </summary>
        private bool _sendRefreshTagsMessage;
        private readonly IList<ISerDataSource> _selectedDataSources;
        
        /// <summary>
        /// The connected systems that own at least one selected data source. It stays null until
        /// SystemsForSelectedCameras fills it, and until then LoadSelectedCamerasTags passes a null
        /// id list to the repository.
        /// </summary>
        private IList<ISerSystem> _selectedCamerasSystems;
        /// <summary>
        /// True when the Any/All selector is at index 1. It makes LoadDataSourceTags intersect the
        /// cameras' tag sets instead of merging them.
        /// </summary>
        private bool TagsBelongToAllCameras;

        private int _selectedTabIndex;
        private bool _isNoDataSourcesSelected;
        private string _title;

        /// <summary>
        /// Index into _anyAllFilterItems, where 0 is the Any entry and 1 is the All entry, matching
        /// the array order below.
        /// </summary>
        private int _anyAllFilterItem;
        private readonly ReadOnlyObservableCollection<string> _anyAllFilterItems = new ReadOnlyObservableCollection<string>(new ObservableCollection<string>(new[] { PhoenixStrings.AnyFilterText, PhoenixStrings.AllFilterText }));
                
        private bool _isMyTagsChecked = true;
        private bool _isGlobalTagsChecked = true;
        private bool _isOwnedByAnotherUserTagsChecked = true;
        /// <summary>
        /// Its CollectionChanged handler turns Add and Remove events into server link and unlink
        /// calls, unless IsLoading is true.
        /// </summary>
        private readonly BatchedObservableCollection<CollapsedManageTagsModel> _selectedTags;
        /// <summary>
        /// Null until the first LoadSelectedCamerasTags. FilterCollection uses the null to choose a
        /// full Load over a SelectedTags-only rebuild.
        /// </summary>
        private ObservableCollection<CollapsedManageTagsModel> _tags;
        /// <summary>
        /// Keyed by data source ID. LoadDataSourceTags writes it on every fetch but reads it only
        /// when allowCache is true. It is cleared whenever links change, so the next filtered
        /// rebuild fetches fresh lists.
        /// </summary>
        private readonly ConcurrentDictionary<string, IList<ISerTag>> _tagsByDataSourceCache = new ConcurrentDictionary<string, IList<ISerTag>>();
        private bool _isFeedbackVisible;
        private bool _isMultiServerMode;
        private string _visualFeedbackText;
        private ManageTagModel _selectedItem;

        private bool _canAddGlobalTag;
        private bool _canAddPersonalTag;
        private bool _showPersonalTagsFilter;

        private ManageTagsConfirmationModel _confirmationMessage;
        private bool _isConfirmationMessageVisible;
        /// <summary>
        /// These three buckets hold system names, not IDs, and are filled by SetupSystemBuckets.
        /// SaveNewTag, SelectedTagsChanged and the results dialogs all share them, so they always
        /// reflect only the most recent bucketing call.
        /// </summary>
        private readonly IList<string> SystemsToAddTag = new List<string>();
        private readonly IList<string> SystemsThatAlreadyHaveTag = new List<string>();
        private readonly IList<string> SystemsWithoutPermissionToAddTag = new List<string>();
        /// <summary>
        /// SetupSystemBuckets records how many tags matching a name it found.
        /// TagAlreadyExistsInSystem reads these counts for the duplicate check.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _tagCountByName = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// The constructor wires commands and handlers before it sets any state, so the
        /// IsNoDataSourcesSelected and Title notifications run through the PropertyChanged handler
        /// harmlessly. It does not load any tags; that happens when the view sets IsViewLoaded to
        /// true.
        /// </summary>
        public TagsWindowViewModel(IList<ISerDataSource> selectedDataSources, ISecurityManager securityManager, IGlobalWindowManager globalWindowManager, FolderTagsViewModel folderTagsViewModel)
        {
            _securityManager = securityManager;
            _globalWindowManager = globalWindowManager;
            FolderTagsViewModel = folderTagsViewModel;

            _selectedTags = new BatchedObservableCollection<CollapsedManageTagsModel>();
            // Subscribed here so that every later change to SelectedTags, including the user's
            // adds and removes, reaches SelectedTagsChanged.
            _selectedTags.CollectionChanged += SelectedTagsChanged;

            Title = PhoenixStrings.ManageTagsTitle;
            SavePersonalTagCommand = new RelayCommand<string>(ExecuteSavePersonalTagCommand);
            SaveGlobalTagCommand = new RelayCommand<string>(ExecuteSaveGlobalTagCommand);
            ClearCommand = new RelayCommand(ExecuteClearCommand, CanExecuteClearCommand);
            DeleteCommand = new RelayCommand<IList>(ExecuteDeleteTagCommand, CanExecuteDeleteTagCommand);
            DoneCommand = new RelayCommand<ICloseable>(ExecuteDoneCommand);
            NewItemSelectorClosedCommand = new RelayCommand(ExecuteNewItemSelectorClosedCommand);
            // Exposed for the new-item selector, which uses it to limit which collapsed tags are
            // offered for linking.
            AvailableItemsCustomFilter = AvailableItemsCustomFilterPredicate;
            // Lets a change to a filter checkbox or to the Any/All selector re-filter both views.
            // Cleanup removes this handler.
            PropertyChanged += TagsWindowViewModel_PropertyChanged;

            _selectedDataSources = selectedDataSources;

            IsNoDataSourcesSelected = _selectedDataSources == null || _selectedDataSources.Count == 0;

            ConfigurationModel configurationModel = ConfigurationFileHelper.LoadConfiguration();
            // A missing configuration, or a missing UseMultipleSites value, both count as
            // single-server mode.
            IsMultiServerMode = configurationModel?.UseMultipleSites ?? false;

            // LoadTagsWindow is async void, so the constructor returns before the permission scan
            // it starts has finished.
            LoadTagsWindow();
        }

        private void ExecuteNewItemSelectorClosedCommand()
        {
            // Dropping the counts stops a later duplicate check from using counts gathered while
            // searching an earlier name.
            _tagCountByName.Clear();
        }

        /// <summary>
        /// Picks the starting tab, then starts the permission scan for the selected cameras'
        /// systems.
        /// </summary>
        private async void LoadTagsWindow()
        {
            if (_selectedDataSources == null || _selectedDataSources.Count() == 0)
            {
                SelectedTabIndex = SYSTEM_TAB_INDEX;
            }
            else
            {
                SelectedTabIndex = SELECTED_CAMERAS_TAB_INDEX;
            }

            // This call is not awaited, so CanAddGlobalTag and CanAddPersonalTag update later,
            // once every system's user has been checked.
            SystemsForSelectedCameras();
            await _securityManager.SerSystem.GetUserAsync();
        }

        /// <summary>
        /// Permission is granted if any one system allows it. For example, if system A grants only
        /// public tags and system B grants only private tags, both flags end up true. Systems whose
        /// user is null are skipped. With no data sources, both flags keep their default of false.
        /// </summary>
        private async void SystemsForSelectedCameras()
        {
            if (_selectedDataSources == null || _selectedDataSources.Count == 0)
            {
                return;
            }

            // ToSet removes duplicate IDs, so three cameras on the same system give one system ID
            // and one permission check.
            var systemIds = _selectedDataSources.Select(ds => ds.SystemId).ToSet();
            var connectedSystems = _securityManager.Repository.ConnectionStore.GetConnectedSystems();

            _selectedCamerasSystems = connectedSystems.Where(sys => systemIds.Contains(sys.ID)).ToList();

            bool publicTagPermission = false;
            bool privateTagPermission = false;

            foreach (var system in _selectedCamerasSystems)
            {
                ISerUser user = await system.GetUserAsync();

                if (user == null)
                {
                    continue;
                }

                if (await user.HasAddPublicTagPermission())
                {
                    publicTagPermission = true;
                }

                if (await user.HasAddPrivateTagPermission())
                {
                    privateTagPermission = true;
                }
            }

            CanAddGlobalTag = publicTagPermission;
            CanAddPersonalTag = privateTagPermission;
        }

        /// <summary>
        /// A checkbox change re-runs the TagsView filter at once and then rebuilds SelectedTags. A
        /// change to the Any/All selector affects only SelectedTags, so it skips the view refresh.
        /// </summary>
        private void TagsWindowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsMyTagsChecked") || e.PropertyName.Equals("IsGlobalTagsChecked") || e.PropertyName.Equals("IsOwnedByAnotherUserTagsChecked"))
            {
                TagsView?.Refresh();
                // Started through RunAsync rather than awaited, because this event handler is
                // synchronous.
                FilterCollection().RunAsync();
            }
            else if (e.PropertyName.Equals("AnyAllFilterItem"))
            {
                FilterCollection().RunAsync();
            }
        }

        #region Properties
        public RelayCommand<string> SavePersonalTagCommand { get; private set; }

        public RelayCommand<string> SaveGlobalTagCommand { get; private set; }

        public RelayCommand ClearCommand { get; private set; }

        public RelayCommand<IList> DeleteCommand { get; private set; }

        public RelayCommand<ICloseable> DoneCommand { get; private set; }

        public RelayCommand NewItemSelectorClosedCommand { get; private set; }

        public FolderTagsViewModel FolderTagsViewModel { get; private set; }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { Set(ref _selectedTabIndex, value); }
        }

        public bool IsNoDataSourcesSelected
        {
            get
            {
                return _isNoDataSourcesSelected;
            }
            set
            {
                _isNoDataSourcesSelected = value;
                NotifyPropertyChanged("IsNoDataSourcesSelected");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public ReadOnlyObservableCollection<string> AnyAllFilterItems { get { return _anyAllFilterItems; } }

        public int AnyAllFilterItem
        {
            get { return _anyAllFilterItem; }
            set
            {
                // The equality guard stops a re-selection of the same entry from raising a
                // notification, which would start another filtering pass.
                if (_anyAllFilterItem == value) { return; }
                _anyAllFilterItem = value;
                NotifyPropertyChanged("AnyAllFilterItem");
            }
        }

        public BatchedObservableCollection<CollapsedManageTagsModel> SelectedTags => _selectedTags;

        public ObservableCollection<CollapsedManageTagsModel> Tags
        {
            get
            {
                return _tags;
            }
            private set
            {
                Set(ref _tags, value);
            }
        }

        public bool IsFeedbackVisible
        {
            get
            {
                return _isFeedbackVisible;
            }
            set
            {
                Set(ref _isFeedbackVisible, value);
            }
        }

        public bool IsMultiServerMode
        {
            get
            {
                return _isMultiServerMode;
            }
            private set
            {
                _isMultiServerMode = value;
                NotifyPropertyChanged("IsMultiServerMode");
            }
        }

        public string VisualFeedbackText
        {
            get
            {
                return _visualFeedbackText;
            }
            set
            {
                Set(ref _visualFeedbackText, value);
            }
        }

        public bool IsMyTagsChecked
        {
            get
            {
                return _isMyTagsChecked;
            }
            set
            {
                Set(ref _isMyTagsChecked, value);
            }
        }

        public bool IsGlobalTagsChecked
        {
            get
            {
                return _isGlobalTagsChecked;
            }
            set
            {
                Set(ref _isGlobalTagsChecked, value);
            }
        }

        public bool IsOwnedByAnotherUserTagsChecked
        {
            get
            {
                return _isOwnedByAnotherUserTagsChecked;
            }
            set
            {
                Set(ref _isOwnedByAnotherUserTagsChecked, value);
            }
        }

        public ManageTagModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }

        public bool CanAddGlobalTag
        {
            get { return _canAddGlobalTag; }
            set { Set(ref _canAddGlobalTag, value); }
        }

        public bool CanAddPersonalTag
        {
            get { return _canAddPersonalTag; }
            set { Set(ref _canAddPersonalTag, value); }
        }

        public bool ShowPersonalTagsFilter
        {
            get { return _showPersonalTagsFilter; }
            set { Set(ref _showPersonalTagsFilter, value); }
        }

        /// <summary>
        /// Assigned to AvailableItemsCustomFilterPredicate in the constructor and never replaced
        /// afterwards.
        /// </summary>
        public Func<object, bool> AvailableItemsCustomFilter { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Maps the selector index to TagsBelongToAllCameras: 0 means merge the cameras' tags, any
        /// other value means intersect them. If Tags has never loaded, a full Load runs. Otherwise
        /// only SelectedTags is rebuilt, with allowCache true so tag lists already fetched for each
        /// data source are reused.
        /// </summary>
        private async Task FilterCollection()
        {
            if (AnyAllFilterItem == 0) { TagsBelongToAllCameras = false; }
            else { TagsBelongToAllCameras = true; }

            if (this.Tags == null)
            {
                await Load();
            }
            else
            {
                await this.LoadDataSourceTags(true);
            }
        }

        /// <summary>
        /// Load the tags window with tags for various systems
        /// </summary>
        /// <returns> A task.</returns>
        public async Task Load(bool reload = false)
        {
            // IsLoading is raised first so SelectedTagsChanged ignores the SelectedTags rewrites
            // made during the load. The finally block lowers it again even when a load step
            // throws. The all-systems view loads first, and then the selected cameras' tags, which
            // also rebuilds SelectedTags. With reload true, the repository's Refresh is used
            // instead of GetAll.
            IsLoading = true;

            try
            {
                //  load tags from all systems to manage the tags
                await this.LoadAllSystemsTags(reload);

                //  load the tags from the cameras
                await this.LoadSelectedCamerasTags(reload);

                // Based on Tags only, so the filter appears only when another user's private tag
                // exists on one of the selected cameras' systems.
                this.ShowPersonalTagsFilter = this.Tags.Any(ct => ct.IsOwnedByAnotherUser);
            }
            catch (Exception ex)
            {
                // A failure is only logged. The window keeps whatever state the steps finished
                // before the failure.
                Log.DebugException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Loads the tags of the selected cameras' systems, merges them by name and ownership into
        /// Tags, and then rebuilds SelectedTags from the tags linked to each data source.
        /// </summary>
        private async Task LoadSelectedCamerasTags(bool reload)
        {
            var systemIds = _selectedCamerasSystems?.Select(s=>s.ID).ToList();
            IEnumerable<ISerTag> siteTags;

            if (reload)
            {
                siteTags = await _securityManager.Repository.Tags.Refresh(systemIds);
            }
            else
            {
                siteTags = await _securityManager.Repository.Tags.GetAll(systemIds);
            }

            var tags = siteTags.OrderBy(serTag => serTag.Name)
                               .Select(serTag => new ManageTagModel(serTag))
                               .ToList();

            var collapsedTags = CollapseTags(tags);
            // Re-sorting mixes the three ownership groups together by name. Because LINQ's OrderBy
            // is stable, groups that share a name keep the order CollapseTags gave them: personal,
            // then another user's, then public.
            collapsedTags = collapsedTags.OrderBy(t => t.Name).ToList();

            this.Tags = new ObservableCollection<CollapsedManageTagsModel>(collapsedTags);

            // Must come after Tags is assigned, because UpdateSelectedTags looks up linked tags in
            // Tags. allowCache stays false, so every data source is queried again.
            await LoadDataSourceTags();
        }
        
        /// <summary>
        /// These tags are not merged, so a tag name that exists on two systems gives two rows in
        /// TagsView.
        /// </summary>
        private async Task LoadAllSystemsTags(bool reload)
        {
            IEnumerable<ISerTag> allSiteTags;

            if (reload)
            {
                allSiteTags = await _securityManager.Repository.Tags.Refresh();
            }
            else
            {
                allSiteTags = await _securityManager.Repository.Tags.GetAll();
            }
            
            var tags = allSiteTags.OrderBy(serTag => serTag.Name)
                                  .Select(serTag => new ManageTagModel(serTag))
                                  .ToList();
            
            CreateTagsView(tags);
        }

        /// <summary>
        /// Groups per-system tags by exact name within three ownership classes. IsPublic is tested
        /// first, so a public tag always goes to the public group whoever owns it. For example,
        /// public "Lobby" on systems A and B becomes one entry holding two tags, while a personal
        /// "Lobby" becomes a separate entry. Entries come out as personal, then another user's,
        /// then public, each group in first-seen order.
        /// </summary>
        private List<CollapsedManageTagsModel> CollapseTags(List<ManageTagModel> tags)
        {
            Dictionary<string, CollapsedManageTagsModel> publicTagByName = new Dictionary<string, CollapsedManageTagsModel>();
            Dictionary<string, CollapsedManageTagsModel> privateTagsByOtherUsersByName = new Dictionary<string, CollapsedManageTagsModel>();
            Dictionary<string, CollapsedManageTagsModel> privateTagsByUserByName = new Dictionary<string, CollapsedManageTagsModel>();

            foreach (var tag in tags)
            {
                if (tag.IsPublic)
                {
                    CollapsedManageTagsModel collapsedTag;
                    if (publicTagByName.TryGetValue(tag.Name, out collapsedTag))
                    {
                        collapsedTag.Tags.Add(tag);
                    }
                    else
                    {
                        collapsedTag = new CollapsedManageTagsModel();
                        collapsedTag.Tags.Add(tag);
                        publicTagByName.Add(tag.Name, collapsedTag);
                    }
                }
                else if (tag.IsOwnedByAnotherUser)
                {
                    CollapsedManageTagsModel collapsedTag;
                    if (privateTagsByOtherUsersByName.TryGetValue(tag.Name, out collapsedTag))
                    {
                        collapsedTag.Tags.Add(tag);
                    }
                    else
                    {
                        collapsedTag = new CollapsedManageTagsModel();
                        collapsedTag.Tags.Add(tag);
                        privateTagsByOtherUsersByName.Add(tag.Name, collapsedTag);
                    }
                }
                else
                {
                    CollapsedManageTagsModel collapsedTag;
                    if (privateTagsByUserByName.TryGetValue(tag.Name, out collapsedTag))
                    {
                        collapsedTag.Tags.Add(tag);
                    }
                    else
                    {
                        collapsedTag = new CollapsedManageTagsModel();
                        collapsedTag.Tags.Add(tag);
                        privateTagsByUserByName.Add(tag.Name, collapsedTag);
                    }
                }
            }

            var privateTagsByUsers = privateTagsByUserByName.Values.ToList();
            var privateTagsByOtherUsers = privateTagsByOtherUsersByName.Values.ToList();

            return privateTagsByUsers
                        .Concat(privateTagsByOtherUsers)
                        .ToList()
                        .Concat(publicTagByName.Values.ToList())
                        .ToList();
        }
        
        /// <summary>
        /// The view filters the given list in place. Its filter is evaluated again on each Refresh,
        /// which the PropertyChanged handler calls when a checkbox changes.
        /// </summary>
        private void CreateTagsView(IList tagsList)
        {
            var tagsView = new ListCollectionView(tagsList);
            tagsView.Filter = TagsView_FilterPredicate;
            TagsView = tagsView;
        }

        /// <summary>
        /// A tag is shown when any category it belongs to is checked. For example, a public tag the
        /// user owns stays visible with My Tags unchecked, as long as Global is checked.
        /// </summary>
        private bool TagsView_FilterPredicate(object obj)
        {
            var tmp = obj as ManageTagModel;
            var ret = false;

            if (PersonalTagFilterPredicate(tmp)) 
            {
                if (IsMyTagsChecked)
                {
                    ret = true; 
                }
            }
            if (GlobalTagFilterPredicate(tmp))
            {
                if (IsGlobalTagsChecked)
                {
                    ret = true;
                }
            }
            if (OwnedByAnotherUserTagFilterPredicate(tmp))
            {
                if (IsOwnedByAnotherUserTagsChecked)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// These predicates are shared by the TagsView filter, UpdateSelectedTags and the
        /// available-items filter. Per-system and collapsed models are both passed to them.
        /// </summary>
        internal static bool PersonalTagFilterPredicate(IFilterableTag tag)
        {
            return tag.IsOwner;
        }

        internal static bool GlobalTagFilterPredicate(IFilterableTag tag)
        {
            return tag.IsPublic;
        }

        internal static bool OwnedByAnotherUserTagFilterPredicate(IFilterableTag tag)
        {
            // Another user's tag means private and not owned by the user. A public tag owned by
            // someone else does not match.
            return tag.IsPrivate && !tag.IsOwner;
        }

        /// <summary>
        /// Builds the set of tags linked to the selected data sources, then rebuilds SelectedTags
        /// from it in name order. With no data sources it returns without touching SelectedTags.
        /// </summary>
        private async Task LoadDataSourceTags(bool allowCache = false)
        {
            if (_selectedDataSources == null || _selectedDataSources.Count == 0)
            {
                return;
            }

            // The set uses this comparer, so the same tag reported by several cameras is counted
            // once.
            IEqualityComparer<ISerTag> comparer = new SerTagEqualityComparer();
            
            ISet<ISerTag> serTagsToAdd = new HashSet<ISerTag>(comparer);

            foreach (var dataSource in _selectedDataSources)
            {
                if (!IsViewLoaded)
                {
                    // If the tags window is unloaded while we are trying to load the tags
                    // Break out and end the loop so no more RPC requests are sent/tags are loaded
                    break;
                }

                IList<ISerTag> dataSourceSerTags = null;
                if (allowCache)
                {
                    // On a cache miss TryGetValue leaves the list null, so control falls through
                    // to a fetch.
                    _tagsByDataSourceCache.TryGetValue(dataSource.ID, out dataSourceSerTags);
                }

                if (dataSourceSerTags == null)
                {
                    // if we aren't caching, get the tags from the data source
                    dataSourceSerTags = await dataSource.GetTags();

                    // if we are allowing caching, add the tags to be cached
                    if (dataSourceSerTags != null)
                    {
                        // Lists are stored even when allowCache is false, so a later cached call
                        // reuses them. A null result is never stored, so that data source is asked
                        // again next time.
                        _tagsByDataSourceCache.AddOrUpdate(dataSource.ID, dataSourceSerTags, (key, oldValue) => dataSourceSerTags);
                    }
                }

                // A data source whose fetch returned null is skipped in both modes. In the All
                // mode it therefore does not empty the result, unlike a data source that returned
                // an empty list.
                if (dataSourceSerTags == null)
                {
                    continue;
                }

                // if the tags belong to all cameras
                // we can only add tags that all cameras have
                // so skip cameras with no tags and intersect cameras with tags
                if (TagsBelongToAllCameras)
                {
                    // if camera has no tags, we can't add any, clear all tags and break
                    if (dataSourceSerTags.Count == 0)
                    {
                        serTagsToAdd.Clear();
                        break;
                    }
                    else if (dataSourceSerTags.Count > 0)
                    {
                        // if first camera, initialize the hashset with their tags
                        if (serTagsToAdd.Count == 0)
                        {
                            AddSerTagsToSet(serTagsToAdd, dataSourceSerTags);
                        }
                        else
                        {
                            // intersect camera tags with current set of hashsets
                            // and remove old tags and replace 
                            var tagsToKeep = serTagsToAdd.Intersect(dataSourceSerTags, comparer).ToList();
                            serTagsToAdd.Clear();
                            AddSerTagsToSet(serTagsToAdd, tagsToKeep);
                        }
                    }
                }
                else
                {
                    // if not belonging to all cameras, join together the tags from all cameras
                    AddSerTagsToSet(serTagsToAdd, dataSourceSerTags);
                }
            }

            // Deferring notification batches the clear and the adds into fewer change
            // notifications for the bound list.
            using (SelectedTags.DeferNotification())
            {
                UpdateSelectedTags(serTagsToAdd.OrderBy((tag) => tag.Name));
            }
        }

        private void AddSerTagsToSet(ISet<ISerTag> setToAddTo, IEnumerable<ISerTag> serTagsToAdd)
        {
            foreach (var newTag in serTagsToAdd)
            {
                setToAddTo.Add(newTag);
            }
        }

        /// <summary>
        /// Maps each server tag ID to the merged entry that holds it; the ContainsKey check keeps
        /// the first entry and avoids a duplicate-key exception. Each linked tag is then kept only
        /// if one of its checked categories matches. Because several IDs can point to one entry,
        /// the Contains check adds each entry once. For example, "Lobby" linked on systems A and B
        /// gives one row.
        /// </summary>
        private void UpdateSelectedTags(IEnumerable<ISerTag> serTagsToAdd)
        {
            IDictionary<string, CollapsedManageTagsModel> tagsById = new Dictionary<string, CollapsedManageTagsModel>();

            foreach (var tag in this.Tags)
            {
                foreach (var id in tag.IDs)
                {
                    if (!tagsById.ContainsKey(id))
                    {
                        tagsById.Add(id, tag);
                    }
                }
            }

            SelectedTags.Clear();

            foreach (var serTag in serTagsToAdd)
            {
                var tagToAdd = tagsById.Find(serTag.ID, null);
                // When no merged entry is found for a linked tag, that tag is left out of
                // SelectedTags.
                if (tagToAdd != null)
                {
                    var shouldKeep = false;
                    if (PersonalTagFilterPredicate(tagToAdd))
                    {
                        if (IsMyTagsChecked)
                        {
                            shouldKeep = true;
                        }
                    }
                    if (GlobalTagFilterPredicate(tagToAdd))
                    {
                        if (IsGlobalTagsChecked)
                        {
                            shouldKeep = true;
                        }
                    }
                    if (OwnedByAnotherUserTagFilterPredicate(tagToAdd))
                    {
                        if (IsOwnedByAnotherUserTagsChecked)
                        {
                            shouldKeep = true;
                        }
                    }
                    if (shouldKeep && !SelectedTags.Contains(tagToAdd))
                    {
                        SelectedTags.Add(tagToAdd);
                    }
                }
            }
        }

        /// <summary>
        /// Offers only merged entries that can be linked and that fall into a checked category. Any
        /// object that is not a merged entry is rejected.
        /// </summary>
        private bool AvailableItemsCustomFilterPredicate(object arg)
        {
            var item = arg as CollapsedManageTagsModel;
            if(item != null && item.CanLink)
            {
                if(IsMyTagsChecked)
                {
                    if(PersonalTagFilterPredicate(item)) { return true; }
                }
                if(IsGlobalTagsChecked)
                {
                    if(GlobalTagFilterPredicate(item)) { return true; }
                }
                if(IsOwnedByAnotherUserTagsChecked)
                {
                    if (OwnedByAnotherUserTagFilterPredicate(item)) { return true; }
                }
            }
            return false;
        }

        private bool TagAlreadyExistsInSystem(string tagName)
        {
            int cnt;
            // True only when the name passes HasValue and the last recorded count for that name is
            // above zero.
            return tagName.HasValue() && _tagCountByName.TryGetValue(tagName, out cnt) && cnt > 0;
        }

        private async void ExecuteSaveGlobalTagCommand(string tagName)
        {
            await SaveNewTag(tagName, isGlobal: true);
        }

        private async void ExecuteSavePersonalTagCommand(string tagName)
        {
            await SaveNewTag(tagName, isGlobal: false);
        }

        /// <summary>
        /// Buckets the systems first. The results dialog appears only when more than one data
        /// source is selected and at least one system lacks permission. It hides the already-exists
        /// list, and its return value decides whether to continue. The tag is then created only on
        /// the systems in SystemsToAddTag.
        /// </summary>
        private async Task SaveNewTag(string tagName, bool isGlobal)
        {
            var proceed = true;

            //Bucket the systems so the user has the choice to continue with creating on items they don't have permissions on
            await SetupSystemBuckets(tagName, isGlobal);

            //Multiple systems, with single system we don't want to show the dialog
            if (_selectedDataSources.Count > 1 && SystemsWithoutPermissionToAddTag.Count > 0) //multiple cam mode, with apex you can give someone tag permissions without restricting the camera access
            {
                var dialogVm = new TagsResultsDialogViewModel(tagName)
                {
                    ShowTagAlreadyExistsSystems = false,
                    NoPermissionSystems = SystemsWithoutPermissionToAddTag,
                    TagCreatedSystems = SystemsToAddTag
                };

                proceed = _globalWindowManager.ShowTagsResultsDialog(dialogVm);
            }

            if (!proceed)
            {
                return;
            }

            // Passes the shared bucket list, so the systems used are those from the bucketing call
            // just above.
            await ExecuteSaveNewTag(tagName, isGlobal, SystemsToAddTag);
        }

        /// <summary>
        /// The length check comes first. The duplicate check runs only when no system is left to
        /// create the tag on, for example when every selected system already has it. Then the
        /// "already exists" feedback is shown. Otherwise the tag is added once per bucketed system,
        /// with only that system's data sources.
        /// </summary>
        private async Task ExecuteSaveNewTag(string tagName, bool isGlobal, IList<string> systemsToAddTag)
        {
            if (tagName.Length > MAXIMUM_TAG_NAME_LENGTH)
            {
                ShowVisualFeedback(string.Format(PhoenixStrings.TagNameExceedsMaximumLength, MAXIMUM_TAG_NAME_LENGTH));
                return;
            }

            //Double check to avoid the 'race condition'
            if (systemsToAddTag.Count == 0 && TagAlreadyExistsInSystem(tagName))
            {
                ShowVisualFeedback(string.Format(PhoenixStrings.ManageTagsDuplicateAlreadyExists, tagName));
                return;
            }

            try
            {
                var repo = _securityManager.Repository.Tags;

                //With multiple data sources/systems (cameras), we have to add the tag for each system there is
                foreach (var systemName in systemsToAddTag)
                {
                    // Bucket entries are display names, so the ID is looked up again from the
                    // connected systems. The first system with a matching name wins.
                    var systemId = GetSystemIdForSystemName(systemName);

                    var systemDataSource = _selectedDataSources.Where(ds => ds.SystemId == systemId).ToList();

                    //This will add to site -> server -> DB in the Tags/Sites DBSet
                    await repo.AddTag(tagName, isGlobal, systemDataSource, systemId);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ShowVisualFeedback(PhoenixStrings.ManageTagsErrorCreatingTag);
            }
            finally
            {
                //Load the tags again, which will also populate the tagsByDataSourceCache
                await this.Load(true);
                // Set after the reload, so the unload handler broadcasts a refresh even if
                // creation failed.
                _sendRefreshTagsMessage = true;
            }
        }

        /// <summary>
        /// Clears all three buckets, then asks the repository, one system at a time, for tags with
        /// this name. A system with a match goes to the already-has bucket. Otherwise its user's
        /// permission decides between the may-create and no-permission buckets. For example,
        /// cameras on systems X, X and Y, where X already has the tag, put X in the first bucket
        /// and Y in one of the other two. On an exception the buckets keep only what was filled so
        /// far.
        /// </summary>
        private async Task SetupSystemBuckets(string tagName, bool isGlobal)
        {
            SystemsToAddTag.Clear();
            SystemsThatAlreadyHaveTag.Clear();
            SystemsWithoutPermissionToAddTag.Clear();            

            try
            {
                ISet<string> systemIds = _selectedDataSources.Select(ds => ds.SystemId).ToSet();
                if (systemIds == null || systemIds.Count == 0)
                {
                    systemIds = _selectedDataSources.Select(ds => ds.SystemId).ToSet();
                }

                var repo = _securityManager.Repository.Tags;

                //This should have the effect of pulling from cache
                var queryParams = new Dictionary<string, string>();
                queryParams["name"] = tagName;

                foreach (string systemId in systemIds)
                {
                    var systIds = new List<string>();
                    systIds.Add(systemId);

                    var tags = await repo.GetAsync(queryParams, systIds);

                    var serTags = tags.ToList();
                    if(serTags.Any())
                    {
                        // Each system that has the tag overwrites the count, so the value kept is
                        // the count from the last such system.
                        _tagCountByName.AddOrUpdate(tagName, serTags.Count, (key, oldValue) => serTags.Count);
                        SystemsThatAlreadyHaveTag.Add(GetSystemNameForSystemId(systemId));
                        continue;
                    }
                    //If the tag doesn't exist, and not visible, check permissions
                    if (await CheckPermission(systemId, isGlobal))
                    {
                        SystemsToAddTag.Add(GetSystemNameForSystemId(systemId));
                    }
                    else
                    {
                        SystemsWithoutPermissionToAddTag.Add(GetSystemNameForSystemId(systemId));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Returns null when no connected system has the ID, and that null is then added to a
        /// bucket as is.
        /// </summary>
        private string GetSystemNameForSystemId(string systemId)
        {
            return _securityManager.Repository.ConnectionStore.GetConnectedSystems().FirstOrDefault(cs => cs.ID == systemId)?.Name;
        }

        private string GetSystemIdForSystemName(string systemName)
        {
            return _securityManager.Repository.ConnectionStore.GetConnectedSystems().FirstOrDefault(cs => cs.Name == systemName)?.ID;
        }

        /// <summary>
        /// Returns false when the system is not connected or has no user. The isGlobal argument
        /// picks the public or the private add permission.
        /// </summary>
        private async Task<bool> CheckPermission(string systemId, bool isGlobal)
        {
            var system = _securityManager.Repository.ConnectionStore.GetConnectedSystems().FirstOrDefault(sys => sys.ID == systemId);

            if (system == null)
            {
                return false;
            }

            ISerUser user = await system.GetUserAsync();

            if (user == null)
            {
                return false;
            }

            if (isGlobal)
            {
                return await user.HasAddPublicTagPermission();
            }
            else
            {
                return await user.HasAddPrivateTagPermission();
            }
        }

        /// <summary>
        /// Ignored while IsLoading is true. An Add links the tag and a Remove unlinks it, and in
        /// both cases only the first changed item is handled. With more than one data source, an
        /// Add first buckets the systems. The dialog, which here also lists systems that already
        /// have the tag, appears if any system lacks permission or still needs the tag created.
        /// With a single data source there is no dialog and only linking runs.
        /// </summary>
        private async void SelectedTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.IsLoading)
            {
                // Don't send these data-change messages if the data is loading simply because the data is changing
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    // Links are about to change, so cached per-camera lists would be stale.
                    _tagsByDataSourceCache.Clear();
                    var tagToLink = e.NewItems[0] as CollapsedManageTagsModel;
                    if (tagToLink != null)
                    {
                        var proceed = true;

                        //Bucket the systems so the user has the choice to continue with creating on items they don't have permissions on
                        if (_selectedDataSources.Count > 1)
                        {
                            // The merged entry's IsPublic decides whether public or private add
                            // permission is checked.
                            await SetupSystemBuckets(tagToLink.Name, tagToLink.IsPublic);

                            if (SystemsWithoutPermissionToAddTag.Count > 0 || SystemsToAddTag.Count > 0)
                            {
                                var dialogVm = new TagsResultsDialogViewModel(tagToLink.Name)
                                {
                                    ShowTagAlreadyExistsSystems = true,
                                    NoPermissionSystems = SystemsWithoutPermissionToAddTag,
                                    TagCreatedSystems = SystemsToAddTag,
                                    TagExistsSystems = SystemsThatAlreadyHaveTag
                                };

                                proceed = _globalWindowManager.ShowTagsResultsDialog(dialogVm);
                            }
                        }

                        if (!proceed)
                        {
                            return;
                        }

                        try
                        {
                            // Not all tags belong to the same site
                            // Get the list of tags can link the tag if the list of selected data sources have the corresponding systemid
                            foreach (var tag in tagToLink.Tags)
                            {
                                // Each per-system tag is linked only to the selected data sources
                                // on its own site's system.
                                var systemDataSource = _selectedDataSources.Where(ds => ds.SystemId == tag.SerTag.Site.SystemId).ToList();

                                await tag.SerTag.AddLinkedDataSources(systemDataSource);
                            }

                            //We still have to check if the systems we need to link to, still need the tag to be created
                            //If there are systems left over in 'SystemsToAddTag' then we need to add them now
                            if (_selectedDataSources.Count > 1 && SystemsToAddTag.Count > 0)
                            {
                                // Systems that had no copy of the tag get it created here, using
                                // the buckets filled above.
                                await ExecuteSaveNewTag(tagToLink.Name, tagToLink.IsPublic, SystemsToAddTag);
                            }
                        }
                        finally
                        {
                            _sendRefreshTagsMessage = true;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems.Count > 0)
                {
                    _tagsByDataSourceCache.Clear();
                    var tagToUnlink = e.OldItems[0] as CollapsedManageTagsModel;
                    if (tagToUnlink != null)
                    {
                        try
                        {
                            foreach (var tag in tagToUnlink.Tags)
                            {
                                if (tag.CanUnlink)
                                {
                                    // Not all tags belong to the same site
                                    // Get the list of tags can link the tag if the list of selected data sources have the corresponding systemid
                                    var systemDataSource = _selectedDataSources.Where(ds => ds.SystemId == tag.SerTag.Site.SystemId).ToList();
                                    // Only per-system copies marked CanUnlink are unlinked; the
                                    // rest stay linked.
                                    await tag.SerTag.RemoveLinkedDataSources(systemDataSource);
                                }
                            }
                        }
                        finally
                        {
                            _sendRefreshTagsMessage = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used as the cancel action of every confirmation. It hides the panel and returns a
        /// completed task.
        /// </summary>
        private Task CancelConfirmation()
        {
            IsConfirmationMessageVisible = false;
            return Task.FromResult(0);
        }
        #endregion

        #region Clear Command
        /// <summary>
        /// Enabled only when at least one selected tag can be unlinked and at least one data source
        /// is selected.
        /// </summary>
        private bool CanExecuteClearCommand()
        {
            if (SelectedTags != null && SelectedTags.Any(t => t.CanUnlink))
            {
                if (_selectedDataSources != null)
                {
                    return _selectedDataSources.Count > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the selected tags into three groups: non-folder tags that can be unlinked,
        /// non-folder tags that cannot, which are counted as ignored, and folder tags, which are
        /// counted apart. The message joins one sentence per non-empty group with spaces. For
        /// example, 2 unlinkable, 1 ignored and 1 folder tag give three sentences. Nothing is
        /// unlinked until YesAction runs.
        /// </summary>
        private void ExecuteClearCommand()
        {
            if (SelectedTags.Count == 0)
            {
                return;
            }

            var tagsToUnlink = new List<CollapsedManageTagsModel>();
            var numDeletedIgnoredTags = 0;
            var numFolderTags = 0;

            for (int i = SelectedTags.Count - 1; i >= 0; i--)
            {
                var tag = SelectedTags[i];
                if ((tag != null) && tag.CanUnlink && tag.IsNotFolderTag)
                {
                    tagsToUnlink.Add(tag);
                }
                else if (tag.IsNotFolderTag)
                {
                    numDeletedIgnoredTags++;
                }
                else numFolderTags++;
            }

            var message = string.Empty;

            if (tagsToUnlink.Count > 0)
            {
                message = string.Format(PhoenixStrings.ClearTagsConfirmationMessage, tagsToUnlink.Count);
            }

            if (numDeletedIgnoredTags > 0)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message += " ";
                }

                message += string.Format(PhoenixStrings.ClearTagsConfirmationMessageSomeIgnored, numDeletedIgnoredTags);
            }
            if(numFolderTags > 0)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message += " ";
                }
                message += PhoenixStrings.FolderTagsNoClearText;
            }

            // A merged tag counts as a success only if every one of its per-system copies reports
            // a successful removal of all selected data sources. Only successful entries are taken
            // out of SelectedTags.
            async Task YesAction()
            {
                var successList = new List<CollapsedManageTagsModel>();

                try
                {
                    foreach (var collapsedTagToUnlink in tagsToUnlink)
                    {
                        var success = true;
                        foreach (var tag in collapsedTagToUnlink.Tags)
                        {
                            if (!await tag.SerTag.RemoveLinkedDataSources(_selectedDataSources))
                            {
                                success = false;
                            }
                        }
                        if (success)
                        {
                            successList.Add(collapsedTagToUnlink);
                        }

                        using (SelectedTags.DeferNotification())
                        {
                            foreach (var tag in successList)
                            {
                                SelectedTags.Remove(tag);
                            }
                        }
                    }
                }
                finally
                {
                    IsConfirmationMessageVisible = false;

                    // The feedback reports the number of merged tags that were fully unlinked, not
                    // the number selected.
                    ShowVisualFeedback(string.Format(PhoenixStrings.ClearTagsFeedbackMessage, successList.Count));

                    _tagsByDataSourceCache.Clear();

                    _sendRefreshTagsMessage = true;
                }
            }

            // YesAction is only stored in the confirmation model. The Yes button is disabled when
            // there is nothing to unlink, so the dialog then only informs.
            ConfirmationMessage = new ManageTagsConfirmationModel(
                message,
                PhoenixStrings.ClearTagsButton,
                YesAction,
                CancelConfirmation,
                disableYesButton: tagsToUnlink.Count == 0);

            IsConfirmationMessageVisible = true;
        }
        #endregion

        #region Delete Tag Command
        /// <summary>
        /// Enabled when at least one item in the passed list is a per-system tag model that allows
        /// deletion.
        /// </summary>
        private bool CanExecuteDeleteTagCommand(IList tags)
        {
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    var tmp = tag as ManageTagModel;
                    if (tmp != null && tmp.CanDelete)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a loading confirmation at once with no yes action. It then fetches the
        /// linked-resource count of each deletable tag in turn and checks for cancel between tags.
        /// Counts are summed while null ones are skipped. For example, 3, null and 5 give 8; if
        /// every count is null, the message without a count is used. If nothing deletable was found
        /// but items were selected, the panel closes with a no-permission message.
        /// </summary>
        private async void ExecuteDeleteTagCommand(IList selectedTags)
        {
            var confirmationMsg = new ManageTagsConfirmationModel(
                PhoenixStrings.LoadingText,
                PhoenixStrings.DeleteButtonText,
                null,
                CancelConfirmation,
                disableYesButton: false)
            {
                ShowCancelButton = true,
                IsLoading = true
            };

            ConfirmationMessage = confirmationMsg;
            IsConfirmationMessageVisible = true;
            var selectedTagCount = selectedTags.Count;
            // Nullable, so "no count available" is kept apart from a real total of zero.
            int? totalLinkedResources = null;
            var tagsToDelete = new List<ManageTagModel>();

            foreach (var tagItem in selectedTags.OfType<ManageTagModel>().ToList())
            {
                if (confirmationMsg.IsCancelled)
                {
                    this.IsConfirmationMessageVisible = false;
                    return;
                }

                var tag = tagItem as ManageTagModel;
                if (tag != null && tag.CanDelete)
                {
                    tagsToDelete.Add(tag);

                    tag.LinkedResourcesCount = await tag.SerTag.GetLinkedResourcesCountAsync();

                    if (tag.LinkedResourcesCount != null)
                    {
                        totalLinkedResources = totalLinkedResources == null ? tag.LinkedResourcesCount : totalLinkedResources + tag.LinkedResourcesCount;
                    }
                }
            }

            confirmationMsg.IsLoading = false;
            string confirmationText;

            if (tagsToDelete.Count > 0)
            {
                if(totalLinkedResources != null)
                {
                    confirmationText = string.Format(PhoenixStrings.ManageTagsDeleteConfirmation, tagsToDelete.Count, (int)totalLinkedResources);
                }
                else
                {
                    confirmationText = string.Format(PhoenixStrings.ManageTagsDeleteConfirmationNoCount, tagsToDelete.Count);
                }
                

                confirmationMsg.ConfirmationText = confirmationText;

                async Task YesAction()
                {
                    var successCount = 0;

                    try
                    {
                        foreach (var tag in tagsToDelete)
                        {
                            // Cancelling stops at the next tag; tags already deleted stay deleted.
                            if (confirmationMsg.IsCancelled)
                            {
                                break;
                            }

                            if (await tag.SerTag.DeleteAsync())
                            {
                                successCount++;
                            }
                        }
                    }
                    finally
                    {
                        // The reload sits in finally, so the list matches the server even after a
                        // failed delete. The feedback tells full success apart from partial
                        // success, for example 2 of 3.
                        await this.Load(true); // reload the tag list            
                        _sendRefreshTagsMessage = true;
                        this.IsConfirmationMessageVisible = false;

                        if (successCount == tagsToDelete.Count)
                        {
                            this.ShowVisualFeedback(string.Format(PhoenixStrings.TagSuccessfullyDeletedFeedbackMessage, successCount));
                        }
                        else
                        {
                            this.ShowVisualFeedback(string.Format(PhoenixStrings.TagDeletedFeedbackMessageWithFailure, successCount, tagsToDelete.Count));
                        }
                    }
                }

                confirmationMsg.YesButtonAction = YesAction;
            }
            else if (tagsToDelete.Count < selectedTagCount)
            {
                IsConfirmationMessageVisible = false;
                ShowVisualFeedback(PhoenixStrings.TagDeletedFeedbackMessageNoPermissions);
            }
        }
        #endregion

        #region Visual Feedback
        /// <summary>
        /// Stops any earlier timer first, so its tick cannot hide this new message early. The new
        /// timer hides the message once, then stops itself.
        /// </summary>
        private void ShowVisualFeedback(string message)
        {
            VisualFeedbackText = message;
            IsFeedbackVisible = true;

            // Reset the timer, if it is not null
            if (_feedbackTimer != null)
            {
                _feedbackTimer.Stop();
                _feedbackTimer = null;
            }

            // A DispatcherTimer raises Tick on the dispatcher thread, so the tick handler can set
            // bound properties directly.
            var feedbackTimer = new DispatcherTimer(DispatcherPriority.Input)
            {
                Interval = INITIAL_SPAN,
                IsEnabled = false
            };

            feedbackTimer.Tick += (s, e) =>
            {
                IsFeedbackVisible = false;
                if (feedbackTimer != null)
                {
                    // Stop the feedback timer, and put it back to a null value
                    feedbackTimer.Stop();
                    // The field is cleared only if it still refers to this timer, so a newer
                    // message's timer is not lost.
                    if (_feedbackTimer == feedbackTimer)
                    {
                        _feedbackTimer = null;
                    }
                    feedbackTimer = null;
                }
            };

            feedbackTimer.Start();

            _feedbackTimer = feedbackTimer;
        }
        #endregion

        #region Done Command
        private void ExecuteDoneCommand(ICloseable closable)
        {
            // A null closable is ignored.
            if (closable != null)
            {
                closable.Close();
            }
        }
        #endregion

        /// <summary>
        /// Unregisters from the messenger, removes the property handler and stops any pending
        /// feedback timer, so no tick fires after cleanup.
        /// </summary>
        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            this.PropertyChanged -= TagsWindowViewModel_PropertyChanged;

            // Reset the timer, if it is not null
            if (_feedbackTimer != null)
            {
                _feedbackTimer.Stop();
                _feedbackTimer = null;
            }

            base.Cleanup();
        }

        #region Confirmation Properties

        public ManageTagsConfirmationModel ConfirmationMessage
        {
            get
            {
                return _confirmationMessage;
            }
            set
            {
                Set(ref _confirmationMessage, value);
            }
        }

        public bool IsConfirmationMessageVisible
        {
            get
            {
                return _isConfirmationMessageVisible;
            }
            set
            {
                Set(ref _isConfirmationMessageVisible, value);
            }
        }

        #endregion Confirmation Properties

        public ListCollectionView TagsView
        {
            get
            {
                return _tagsView;
            }
            set
            {
                Set(ref _tagsView, value);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                Set(ref _isLoading, value);
            }
        }

        public bool IsViewLoaded
        {
            get
            {
                return _isViewLoaded;
            }
            set
            {
                // Set returns true only when the value actually changes, so setting the same value
                // twice does nothing. Loading always reloads through Refresh. Unloading also stops
                // a running LoadDataSourceTags loop at its next data source. It broadcasts one
                // RefreshTagsMessage if this view model or the folder view model recorded a
                // change, and clears both flags first.
                if (Set(ref _isViewLoaded, value))
                {
                    if (_isViewLoaded)
                    {
                        Load(true).RunAsync();
                    }
                    else // Unloaded
                    {
                        if (_sendRefreshTagsMessage || FolderTagsViewModel.SendRefreshTagsMessage)
                        {
                            _sendRefreshTagsMessage = false;
                            FolderTagsViewModel.SendRefreshTagsMessage = false;
                            Messenger.Default.Send(new RefreshTagsMessage());
                        }
                    }
                }
            }
        }
    }
}
