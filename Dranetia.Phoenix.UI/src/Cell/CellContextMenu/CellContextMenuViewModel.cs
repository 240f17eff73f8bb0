/*
 * Builds and maintains the right-click menu of one video cell. Initialize attaches a data source
 * and a helper, and the first opening of the menu builds every item group into MenuItems in a
 * fixed order. A second pass then fills the PTZ group with presets and patterns fetched from the
 * PTZ controller. Most items carry a getIsVisible delegate or CanExecute predicate that reads
 * current state, so the tree is built once and afterwards only shown, hidden, enabled or checked
 * until Cleanup, a stream recovery, or a preset refresh or deletion rebuilds it. Clicking an item
 * either flips an overlay flag on the helper, with simple and advanced analytics overlays kept
 * mutually exclusive, or calls out to relays, auxiliary commands, PTZ presets, dialogs and other
 * windows. A stream-error observer on the helper hides every non-static item while the stream is
 * non-functional and rebuilds the menu once it is functional again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Unity;
using IPreset = Dranetia.Phoenix.Interfaces.Ptz.IPreset;
using PresetComparer = Dranetia.Phoenix.Common.Collections.PresetComparer;
using static Dranetia.Phoenix.UI.Cell.Analytics.CellAdvancedAnalyticsConstants;
using Dranetia.Phoenix.DataTypes.Overlays;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.UI.Properties;


namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class CellContextMenuViewModel : SeViewModelBase, ICellContextMenuViewModel
    {
        /// <summary>
        /// Four spaces put in front of the labels of the counting-line count item and the
        /// reset-count item, so they appear indented beneath the counting-lines item in the same
        /// submenu.
        /// </summary>
        private const string TAB_IN_SPACES = "    ";

        /// <summary>
        /// Top-level items bound to the menu. BuildContextMenu and Cleanup clear it, the build adds
        /// to it under SynchronizeRoot, and the PTZ methods look up items in it by MenuItemGroup
        /// and Header text.
        /// </summary>
        private readonly BatchedObservableCollection<IMenuItemModel> _menuItems;
        /// <summary>
        /// Checkable items whose IsChecked is recomputed from their GetIsChecked delegate by
        /// SynchronizeMenuItems. Each build that completes without an exception replaces the whole
        /// list, so items from the previous build are dropped.
        /// </summary>
        private IList<IMenuItemModel> _menuItemsToSynchronize = new List<IMenuItemModel>();

        private readonly ISendToHelper _sendToHelper;
        private readonly ISecurityManager _securityManager;
        /// <summary>
        /// Supplies the PTZ controller used for presets, patterns and stop, and the linked-PTZ
        /// state. It is also tested for IHaveElement to measure the mouse position when the menu
        /// opens.
        /// </summary>
        private readonly ICanPtz _ptzAble;
        private readonly IHaveAuxAndRelays _haveAuxRelays;
        private readonly ICellAdvancedAnalyticsSupport _advancedAnalyticsSupport;
        private readonly IDispatcher _dispatcher;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ICellPlaybackHelper _cellPlaybackHelper;
        private readonly IDranetiaToolsManager _dranetiaToolsManager;

        /// <summary>
        /// Data source of the cell, set by Initialize. The pixel search and mapping builders and
        /// several predicates dereference it, so a build needs a non-null value here.
        /// </summary>
        private ISerDataSource _dataSource;
        private ICellContextMenuHelper _cellContextMenuHelper;

        /// <summary>
        /// Local time of the last menu close, exposed through LastPtzContextMenuClose.
        /// </summary>
        private DateTime _lastPtzContextMenuClose;
        private bool _cellContextMenuOpen;
        private bool _mappingContextMenuLoaded;
        /// <summary>
        /// Computed once in Initialize from CanEdit and used as the initial state of the Edit
        /// Source item.
        /// </summary>
        private bool _showEditDataSourceItem;
        /// <summary>
        /// Set by Initialize and cleared by Cleanup; BuildContextMenu does nothing while it is
        /// false.
        /// </summary>
        private bool _initiated;
        /// <summary>
        /// Cleared at the start of every build and set from the data source by
        /// BuildPixelSearchMenu; ShouldShowPixelSearchItem reads it.
        /// </summary>
        private bool _isPixelSearchPossible;
        /// <summary>
        /// _isMenuBuilt lets the opening handler build lazily once, and _isMenuBuilding stops a
        /// second BuildContextMenu from starting while one is in progress. Initialize and Cleanup
        /// reset both.
        /// </summary>
        private bool _isMenuBuilt;
        private bool _isMenuBuilding;
        /// <summary>
        /// Mouse position relative to the PTZ element at the moment the menu opened, or null;
        /// linked-PTZ centering aims at this point.
        /// </summary>
        private Point? _cellContextMenuPoint;
        /// <summary>
        /// Keeps the observer created in Initialize, which routes changes of the helper's
        /// StreamError to OnStreamError.
        /// </summary>
        private PropertyObserver<ICellContextMenuHelper> _cellMenuHelperObserver;
        /// <summary>
        /// When true, the advanced analytics submenu gains a checkable reset-count item. It is set
        /// from the EnableResetCountDebugging setting in the constructor and by
        /// EnableDebugModeOptions.
        /// </summary>
        private bool _enableResetCountOverlaysMenuItem;

        /// <summary>
        /// Stores the services and creates every command once, so menu items built later share
        /// these instances. The pixel search, VX toolbox and counting-line child commands get
        /// CanExecute predicates that read current state each time they are queried.
        /// </summary>
        public CellContextMenuViewModel(
            ISendToHelper sendToHelper,
            ISecurityManager securityManager,
            IDispatcher dispatcher,
            ICanPtz ptzAble,
            IGlobalWindowManager globalWindowManager,
            IWorkspaceManager workspaceManager,
            ICellPlaybackHelper cellPlaybackHelper,
            IDranetiaToolsManager dranetiaToolsManager,
            IHaveAuxAndRelays haveAuxAndRelays,
            ICellAdvancedAnalyticsSupport advancedAnalyticsSupport)
        {
            _dispatcher = dispatcher;
            _sendToHelper = sendToHelper;
            _securityManager = securityManager;
            _ptzAble = ptzAble;
            _globalWindowManager = globalWindowManager;
            _workspaceManager = workspaceManager;
            _cellPlaybackHelper = cellPlaybackHelper;
            _dranetiaToolsManager = dranetiaToolsManager;
            _haveAuxRelays = haveAuxAndRelays;
            _advancedAnalyticsSupport = advancedAnalyticsSupport;

            // The opening handler is asynchronous because it may build the menu and query PTZ
            // presets; the opened and closed handlers are synchronous.
            CellViewContextMenuOpeningCommand =
                new AsyncDelegateCommand<RoutedEventArgs>(ExecuteCellViewContextMenuOpeningCommand);
            CellViewContextMenuClosedCommand =
                new RelayCommand<RoutedEventArgs>(ExecuteCellViewContextMenuClosedCommand);
            CellViewContextMenuOpenedCommand =
                new RelayCommand<RoutedEventArgs>(ExecuteCellViewContextMenuOpenedCommand);
            RotateCommand = new RelayCommand<VideoRotation>(ExecuteRotateCommand);
            SimpleMotionOverlayCommand = new RelayCommand(ExecuteSimpleMotionOverlayCommand);
            AnalyticsOverlayCommand = new RelayCommand(ExecuteAnalyticsOverlayCommand);
            LatencyMeasurementModeCommand = new RelayCommand(ExecuteLatencyMeasurementModeCommand);
            VideoStatsCommand = new RelayCommand(ExecuteVideoStatsCommand);
            PixelSearchCommand = new RelayCommand(ExecutePixelSearch, CanExecutePixelSearch);
            OpenVxToolboxCommand = new RelayCommand(ExecuteOpenVxToolbox, CanOpenVxToolbox);
            AdvancedAnalyticsBoundingBoxesCommand = new RelayCommand(ExecuteAdvancedAnalyticsBoundingBoxesCommand);
            AdvancedAnalyticsDetectionZonesCommand = new RelayCommand(ExecuteAdvancedAnalyticsDetectionZonesCommand);
            ToggleEventViewerCommand = new RelayCommand(ExecuteToggleEventViewerCommand);
            ToggleAdvancedAnalyticsCountingLinesCommand =
                new RelayCommand(ExecuteToggleAdvancedAnalyticsCountingLinesCommand);
            // Both counting-line child commands share one CanExecute that requires counting lines
            // to be shown, so they act only under an active counting-lines overlay.
            ToggleAdvancedAnalyticsCountingLineCountsCommand = new RelayCommand(
                ExecuteToggleAdvancedAnalyticsCountingLineCountsCommand,
                CanExecuteAdvancedAnalyticsCountingLinesChildCommand);
            ToggleShowResetCountOverlaysCommand =
                new RelayCommand(ExecuteToggleShowResetCountOverlaysCommand,
                    CanExecuteAdvancedAnalyticsCountingLinesChildCommand);

            try
            {
                // Create receives the dispatcher. If it throws, the exception is logged and a
                // collection built without the dispatcher is used instead, so construction does
                // not fail.
                _menuItems = BatchedObservableCollection<IMenuItemModel>.Create(this._dispatcher);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                _menuItems = new BatchedObservableCollection<IMenuItemModel>();
            }

            // Turns on the reset-count debug item from user settings.
            if (Settings.Default.EnableResetCountDebugging)
            {
                this._enableResetCountOverlaysMenuItem = true;
            }
        }

        public AsyncDelegateCommand<RoutedEventArgs> CellViewContextMenuOpeningCommand { get; }
        public RelayCommand<RoutedEventArgs> CellViewContextMenuOpenedCommand { get; }
        public RelayCommand<RoutedEventArgs> CellViewContextMenuClosedCommand { get; }
        public RelayCommand<VideoRotation> RotateCommand { get; }

        public RelayCommand SimpleMotionOverlayCommand { get; }
        public RelayCommand AnalyticsOverlayCommand { get; }
        public RelayCommand LatencyMeasurementModeCommand { get; }
        public RelayCommand VideoStatsCommand { get; }

        //Pixel Search Command
        public RelayCommand PixelSearchCommand { get; set; }

        public ICommand AdvancedAnalyticsBoundingBoxesCommand { get; }
        public ICommand AdvancedAnalyticsDetectionZonesCommand { get; }

        public RelayCommand OpenVxToolboxCommand { get; set; }

        // Event Viewer Command
        public ICommand ToggleEventViewerCommand { get; }

        public ICommand ToggleAdvancedAnalyticsCountingLinesCommand { get; }
        public ICommand ToggleAdvancedAnalyticsCountingLineCountsCommand { get; }
        public ICommand ToggleShowResetCountOverlaysCommand { get; }

        /// <summary>
        /// The same collection instance is kept for the view model's lifetime; it is cleared and
        /// refilled rather than replaced.
        /// </summary>
        public BatchedObservableCollection<IMenuItemModel> MenuItems => this._menuItems;

        public bool CellContextMenuOpen => this._cellContextMenuOpen;

        /// <summary>
        /// Updated as a side effect each time the mapping items' visibility is evaluated.
        /// </summary>
        public bool MappingContextMenuLoaded => this._mappingContextMenuLoaded;

        public DateTime LastPtzContextMenuClose => this._lastPtzContextMenuClose;

        /// <summary>
        /// Calls to this method are compiled only when the DEBUG symbol is defined, so in other
        /// builds the reset-count item depends only on the setting read in the constructor.
        /// </summary>
        [Conditional("DEBUG")]
        private void EnableDebugModeOptions()
        {
            _enableResetCountOverlaysMenuItem = true;
        }

        /// <summary>
        /// Without a data source this completes with false at once. Otherwise it asks the security
        /// repository whether the user may add client events on the source's system.
        /// BuildContextMenu passes the result as the initial state of the Send To and Manage Tags
        /// items.
        /// </summary>
        public Task<bool> HasLaunchRemoteViewsPermission()
        {
            return _dataSource == null ? 
                Task.FromResult(false)
                : _securityManager.Repository.HasAddClientEventPermission(_dataSource.SystemId);
        }

        /// <summary>
        /// Must run before BuildContextMenu, which returns without building until this method has
        /// set _initiated. Resetting both build flags makes the next opening rebuild the menu for
        /// the new source. The edit item's state is fixed here from CanEdit, so a later change to
        /// CanEdit shows only after another Initialize.
        /// </summary>
        public void Initialize(ISerDataSource dataSource, ICellContextMenuHelper cellContextMenuHelper)
        {
            _isMenuBuilt = false;
            _isMenuBuilding = false;
            this._dataSource = dataSource;
            this._cellContextMenuHelper = cellContextMenuHelper;
            // Each change of the helper's StreamError runs OnStreamError, which hides items when
            // the stream is non-functional and rebuilds them otherwise.
            _cellMenuHelperObserver =
                new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                    .RegisterHandler(
                        (helper) => helper.StreamError,
                        async helper => await OnStreamError(helper.StreamError));
            this._initiated = true;
            this._showEditDataSourceItem = _dataSource != null && _dataSource.CanEdit;
        }

        /// <summary>
        /// Reverses Initialize. Later BuildContextMenu calls return early, the items are cleared,
        /// messenger registrations for this instance are removed, and the build flags are reset so
        /// a later Initialize starts from an empty menu.
        /// </summary>
        public override void Cleanup()
        {
            _initiated = false;

            this.MenuItems.Clear();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
            base.Cleanup();
            _isMenuBuilt = false;
            _isMenuBuilding = false;
        }

        /// <summary>
        /// Clears and rebuilds every item group. The PTZ items are created empty and filled by
        /// UpdatePtzContextMenu, which callers run afterwards. Items are assembled in a local list
        /// so the awaited permission and relay queries never expose a half-built menu, then added
        /// in one pass. Exceptions are logged and swallowed. The finally block marks the menu built
        /// even after a failure, so the opening handler will not retry; a rebuild then needs an
        /// explicit call, such as the one in OnStreamError, or a new Initialize.
        /// </summary>
        public async Task BuildContextMenu()
        {
            if (!_initiated)
            {
                Log.Info("Context Menu not built. I bet you're an overlay plugin trying to gum up the works.");
                return;
            }
            //We need the cell context menu to be built before we can interact with it in any way.
            //And then we just build it from the beginning again each time you reach.
            lock (_menuItems.SynchronizeRoot)
            {
                // Checked and set under the collection's lock so two overlapping calls cannot both
                // build. The second call returns at once without waiting for the first, so its
                // caller may see a menu that is still being filled.
                if (_isMenuBuilding)
                {
                    return;
                }

                MenuItems.Clear();
                _isMenuBuilding = true;
            }

            try
            {
                //By default this is false, it only gets switched to true with a Buffered stream
                _isPixelSearchPossible = false;

                //the caller that adds things in the list will be responsible to add them to menuItems, as well
                List<IMenuItemModel> buildingMenuItems = new List<IMenuItemModel>();
                IList<IMenuItemModel> menuItemsToSynchronize = new List<IMenuItemModel>();
                // Awaited before any builder runs because BuildCoreMenu needs the result
                // synchronously.
                bool hasLaunchViewsPermission = await HasLaunchRemoteViewsPermission();
                // The call order here is the order of top-level items in the menu: core, view,
                // analytics overlays, diagnostics, sequence, relays and aux, PTZ, pixel search,
                // mapping.
                BuildCoreMenu(buildingMenuItems, hasLaunchViewsPermission);
                BuildViewMenu(buildingMenuItems, menuItemsToSynchronize);
                BuildAnalyticOverlaysMenu(buildingMenuItems, menuItemsToSynchronize);
                BuildDiagnosticsMenu(buildingMenuItems);
                BuildSequenceMenu(buildingMenuItems);
                // The only builder that awaits a query. Its relay item is added to the list before
                // the await, so the item keeps its position however long the query takes.
                await BuildRelaysAndAuxContextMenu(buildingMenuItems);
                BuildPtzMenu(buildingMenuItems);
                BuildPixelSearchMenu(buildingMenuItems);
                BuildMappingMenu(buildingMenuItems);

                //Add in all of these menu items, but defer notification
                using (_menuItems.DeferNotification())
                {
                    // Additions happen inside the DeferNotification scope and under
                    // SynchronizeRoot, the same lock that the opening handler and
                    // ToggleItemsVisibility hold while they walk the items.
                    lock (_menuItems.SynchronizeRoot)
                    {
                        foreach (IMenuItemModel menuItem in buildingMenuItems)
                        {
                            _menuItems.Add(menuItem);
                        }
                    }
                }

                // Swapped in only after the items are in place; the check marks are then refreshed
                // so that checkable items match the helper's current flags.
                _menuItemsToSynchronize = menuItemsToSynchronize;
                SynchronizeMenuItems();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                _isMenuBuilt = true;
                _isMenuBuilding = false;
            }

        }

        /// <summary>
        /// Adds the core items. Each MenuItemModel gets an initial state evaluated now and, where
        /// given, a getIsVisible delegate that can be invoked again later, as ShowPtzContextMenu
        /// does for PTZ items. Items such as Open Camera Config can therefore follow later changes
        /// of the source.
        /// </summary>
        private void BuildCoreMenu(List<IMenuItemModel> menuItems, bool hasLaunchViewsPermission)
        {
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.SendToText,
                hasLaunchViewsPermission,
                MenuItemGroup.Core,
                new RelayCommand(this.CellViewContextMenu_SendCellClicked)));

            //Edit source option
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.EditSourceMenu,
                _showEditDataSourceItem,
                MenuItemGroup.Core,
                new RelayCommand(this.CellViewContextMenu_EditSourceClicked)));

            //Manage Tags Option
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.ManageTagsMenuTitle,
                hasLaunchViewsPermission,
                MenuItemGroup.Core,
                new RelayCommand(this.CellViewContextMenu_ManageTagsClicked)));

            //Open Camera Config
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.OpenCameraConfig,
                ShouldShowOpenCameraConfigMenuItem(),
                MenuItemGroup.Core,
                new RelayCommand(this.CellViewContextMenu_OpenCameraConfigInBrowser),
                getIsVisible: ShouldShowOpenCameraConfigMenuItem));

            // Open in VX Toolbox command
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.OpenDranetiaTools,
                CanOpenVxToolbox(),
                MenuItemGroup.Core,
                OpenVxToolboxCommand));

            // The header and the first two labels depend on IsGenericImmersive. For a generic
            // immersive source the menu reads as an orientation choice, with ceiling and wall
            // options mapped to Rotate0 and Rotate90. Otherwise it lists plain 0 and 90 degree
            // rotations.
            IMenuItemModel rotateMenuItem = new MenuItemModel(
                _cellContextMenuHelper.IsGenericImmersive
                    ? PhoenixStrings.OrientationContextMenuHeader
                    : PhoenixStrings.RotateContextMenuHeader,
                this.ShouldShowRotateMenu(),
                MenuItemGroup.Core,
                getIsVisible: ShouldShowRotateMenu);

            rotateMenuItem.AddSubMenuItem(
                new RotateSubMenuItemModel(
                    this._cellContextMenuHelper,
                    _cellContextMenuHelper.IsGenericImmersive
                        ? PhoenixStrings
                            .CeilingContextMenuHeader
                        : PhoenixStrings
                            .Rotate0ContextMenuHeader,
                    RotateCommand,
                    VideoRotation.Rotate0,
                    true));
            rotateMenuItem.AddSubMenuItem(
                new RotateSubMenuItemModel(
                    this._cellContextMenuHelper,
                    _cellContextMenuHelper.IsGenericImmersive
                        ? PhoenixStrings
                            .WallContextMenuHeader
                        : PhoenixStrings
                            .Rotate90ContextMenuHeader,
                    RotateCommand,
                    VideoRotation.Rotate90,
                    true));

            // The 180 and 270 options take their last argument from
            // ShouldShowNonImmersiveRotateSubMenu, evaluated once here, while the first two pass
            // true. For an immersive source, or one with pixel search enabled at build time, the
            // value is false.
            rotateMenuItem.AddSubMenuItem(
                new RotateSubMenuItemModel(
                    this._cellContextMenuHelper,
                    PhoenixStrings.Rotate180ContextMenuHeader,
                    RotateCommand,
                    VideoRotation.Rotate180,
                    ShouldShowNonImmersiveRotateSubMenu()));
            rotateMenuItem.AddSubMenuItem(
                new RotateSubMenuItemModel(
                    this._cellContextMenuHelper,
                    PhoenixStrings.Rotate270ContextMenuHeader,
                    RotateCommand,
                    VideoRotation.Rotate270,
                    ShouldShowNonImmersiveRotateSubMenu()));

            menuItems.Add(rotateMenuItem);
        }


        /// <summary>
        /// Builds a three-branch tree under one top-level item: simple overlays, advanced analytics
        /// overlays and ONVIF single-zone overlays. Each leaf names the TombstoneOverlay it
        /// controls and carries a predicate and a toggle command. Zone leaves ask
        /// ShouldShowAdvancedAnalyticsMenuItem with the Zone category and counting leaves with the
        /// Counter category.
        /// </summary>
        private void BuildAnalyticOverlaysMenu(List<IMenuItemModel> menuItems,
            IList<IMenuItemModel> menuItemsToSynchronize)
        {
            // The top-level item appears only when at least one branch applies and the tab's video
            // quality supports advanced analytics.
            var topLevelAnalyticsOverlayOptionMenuItem = new MenuItemModel(
                PhoenixStrings.AnalyticsOverlayContextMenuHeader,
                ShouldShowAnalyticOverlaysMenuItemGroup(),
                MenuItemGroup.Core,
                getIsVisible: ShouldShowAnalyticOverlaysMenuItemGroup);
            menuItems.Add(topLevelAnalyticsOverlayOptionMenuItem);

            var analyticsOverlayOptionMenuItem = new MenuItemModel(
                PhoenixStrings.SimpleAnalyticOverlaysContextMenuHeader,
                ShouldShowSimpleAnalyticsOverlayMenuItem(),
                MenuItemGroup.Core, getIsVisible: ShouldShowSimpleAnalyticsOverlayMenuItem);
            topLevelAnalyticsOverlayOptionMenuItem.AddSubMenuItem(analyticsOverlayOptionMenuItem);

            // Both simple leaves share ShouldShowSimpleAnalyticsOverlayMenuItem, so they appear
            // together for any non-immersive source.
            analyticsOverlayOptionMenuItem.AddSubMenuItem(new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper,
                PhoenixStrings.AnalyticsOverlaySimpleMotionButton,
                TombstoneOverlay.SimpleMotionDetection,
                ShouldShowSimpleAnalyticsOverlayMenuItem,
                SimpleMotionOverlayCommand));
            analyticsOverlayOptionMenuItem.AddSubMenuItem(new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper,
                PhoenixStrings.AnalyticsOverlayDrawingDataButton,
                TombstoneOverlay.AnalyticsDetectionZones,
                ShouldShowSimpleAnalyticsOverlayMenuItem,
                AnalyticsOverlayCommand));

            var advancedAnalyticsOverlayOptionMenuItem = new MenuItemModel(
                PhoenixStrings.AdvancedAnalyticOverlaysContextMenuHeader,
                ShouldShowAdvancedAnalyticsMenuItem(),
                MenuItemGroup.Core,
                getIsVisible: () => ShouldShowAdvancedAnalyticsMenuItem());
            topLevelAnalyticsOverlayOptionMenuItem.AddSubMenuItem(advancedAnalyticsOverlayOptionMenuItem);

            // Advanced analytics submenus
            advancedAnalyticsOverlayOptionMenuItem.AddSubMenuItem(
                new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper,
                    PhoenixStrings.ShowObjectBoundingBoxesLabel,
                    TombstoneOverlay.AdvancedAnalyticsBoundingBoxes,
                    () => ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory.Zone),
                    this.AdvancedAnalyticsBoundingBoxesCommand));
            advancedAnalyticsOverlayOptionMenuItem.AddSubMenuItem(
                new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper, PhoenixStrings.ShowObjectDetectionZonesLabel,
                    TombstoneOverlay.AdvancedAnalyticsDetectionZones,
                    () => ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory.Zone),
                    this.AdvancedAnalyticsDetectionZonesCommand));

            advancedAnalyticsOverlayOptionMenuItem.AddSubMenuItem(
                new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper, PhoenixStrings.ShowCountingLinesLabel,
                    TombstoneOverlay.AdvancedAnalyticsCountingLines,
                    () => ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory.Counter),
                    this.ToggleAdvancedAnalyticsCountingLinesCommand));
            // Shown under the Counter category, and its command can execute only while counting
            // lines are on, so the indented count item behaves as a child of the counting-lines
            // item.
            advancedAnalyticsOverlayOptionMenuItem.AddSubMenuItem(new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper,
                TAB_IN_SPACES + PhoenixStrings.ShowCountingLineCountsLabel,
                TombstoneOverlay.AdvancedAnalyticsCountingLineCounts,
                () => ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory.Counter),
                this.ToggleAdvancedAnalyticsCountingLineCountsCommand));

            if (_enableResetCountOverlaysMenuItem)
            {
                // Built with the constructor overload that takes a checkable flag and a
                // GetIsChecked delegate reading the helper's reset-count flag. Registering it in
                // menuItemsToSynchronize lets SynchronizeMenuItems refresh its check mark after
                // each build and on each opening.
                var analyticsOverlaySubMenuItemModel = new AnalyticsOverlaySubMenuItemModel(
                    TAB_IN_SPACES + PhoenixStrings.ResetCountOverlaysContextMenu,
                    () => ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory.Counter),
                    this.ToggleShowResetCountOverlaysCommand,
                    true, () => { return _cellContextMenuHelper.ShowAdvancedAnalyticsResetCountOverlays; });
                advancedAnalyticsOverlayOptionMenuItem.AddSubMenuItem(analyticsOverlaySubMenuItemModel);
                menuItemsToSynchronize.Add(analyticsOverlaySubMenuItemModel);
            }

            //onvif single zone analytics
            var onvifAnalyticsOverlayOptionMenuItem = new MenuItemModel(
                PhoenixStrings.OnvifAnalyticOverlaysContextMenuHeader,
                ShouldShowOnvifAnalyticsMenuItem(),
                MenuItemGroup.Core,
                getIsVisible: ShouldShowSimpleAnalyticsOverlayMenuItem);
            topLevelAnalyticsOverlayOptionMenuItem.AddSubMenuItem(onvifAnalyticsOverlayOptionMenuItem);

            // Reuses the advanced bounding-box command and overlay, so this item and the advanced
            // bounding-box item toggle the same helper flag. ShouldShowOnvifAnalyticsMenuItem
            // requires the advanced licence to be absent and the advanced leaves require it to be
            // present, so the two leaves are never offered together.
            onvifAnalyticsOverlayOptionMenuItem.AddSubMenuItem(
                new AnalyticsOverlaySubMenuItemModel(this._cellContextMenuHelper,
                    PhoenixStrings.ShowOnvifObjectBoundingBoxesLabel,
                    TombstoneOverlay.AdvancedAnalyticsBoundingBoxes,
                    () => ShouldShowOnvifAnalyticsMenuItem(OverlayCategory.Zone),
                    this.AdvancedAnalyticsBoundingBoxesCommand));
        }


        /// <summary>
        /// Diagnostics is created with a true initial state and no predicate. Its children decide
        /// for themselves; latency measurement uses ShouldShowLatencyMeasurementToolMenu.
        /// </summary>
        private void BuildDiagnosticsMenu(List<IMenuItemModel> menuItems)
        {
            var analyticsOverlayOptionMenuItem = new MenuItemModel(
                PhoenixStrings.DiagnosticsContextMenuHeader,
                true,
                MenuItemGroup.Core);
            analyticsOverlayOptionMenuItem.AddSubMenuItem(
                new VideoStatsMenuItemModel(this._cellContextMenuHelper, PhoenixStrings.VideoStatisticsButton,
                    this.VideoStatsCommand));
            analyticsOverlayOptionMenuItem.AddSubMenuItem(new LatencyMeasurementMenuItemModel(this._cellContextMenuHelper,
                PhoenixStrings.LatencyMeasurementToolButton,
                ShouldShowLatencyMeasurementToolMenu,
                LatencyMeasurementModeCommand));

            menuItems.Add(analyticsOverlayOptionMenuItem);
        }

        /// <summary>
        /// Start and pause are created with a false initial state, so only their predicates make
        /// them appear. At most one shows at a time because the predicates test IsPlaying in
        /// opposite ways.
        /// </summary>
        private void BuildSequenceMenu(List<IMenuItemModel> menuItems)
        {
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.SequenceStartButtonText,
                false,
                MenuItemGroup.Sequence,
                new RelayCommand(this.StartSequence),
                getIsVisible: ShouldShowStartSequenceItem));

            menuItems.Add(new MenuItemModel(
                PhoenixStrings.SequencePauseButtonText,
                false,
                MenuItemGroup.Sequence,
                new RelayCommand(this.PauseSequence),
                getIsVisible: ShouldShowStopSequenceItem));
        }

        /// <summary>
        /// Creates the PTZ group as empty placeholders. UpdatePtzContextMenu later finds them by
        /// group and Header text, so these headers must stay distinct within the Ptz group. That
        /// method fills Presets and Patterns with children and gives Home its preset.
        /// </summary>
        private void BuildPtzMenu(List<IMenuItemModel> menuItems)
        {
            //PTZ stuff to happen below as {can be complex} [not set in stone]
            menuItems.Add(new SeparatorMenuItemModel(MenuItemGroup.Ptz, ShouldShowCommonPtzMenu));
            // The Home item starts with a null command parameter. UpdatePtzContextMenu sets it to
            // the first preset in sorted order, and ShowPtzContextMenu keeps it hidden until real
            // presets exist.
            menuItems.Add(
                new MenuItemModel<IPreset>(
                    PhoenixStrings.HomePresetMenuItem,
                    false,
                    MenuItemGroup.Ptz,
                    new AsyncDelegateCommand<IPreset>(PresetOrPatternClicked), null,
                    false,
                    ShouldShowCommonPtzMenu));
            menuItems.Add(
                new MenuItemModel(
                    PhoenixStrings.PresetsMenuItem,
                    false,
                    MenuItemGroup.Ptz, getIsVisible: ShouldShowCommonPtzMenu));
            // Patterns and the call-up item use ShouldShowPhysicalPtzMenu, while Home, Presets and
            // Refresh use ShouldShowCommonPtzMenu, which also admits immersive sources. An
            // immersive camera without IsPTZ therefore gets presets but no patterns or call-up.
            menuItems.Add(new MenuItemModel(
                PhoenixStrings.PatternMenuItem,
                false,
                MenuItemGroup.Ptz,
                getIsVisible: ShouldShowPhysicalPtzMenu));
            // Add 'refresh presets and patterns' item.
            menuItems.Add(new MenuItemModel(PhoenixStrings.RefreshPatternsAndPresetsText, false,
                MenuItemGroup.Ptz, new AsyncDelegateCommand(this.RefreshPresetsAndPatternsClicked),
                getIsVisible: ShouldShowCommonPtzMenu));

            // Add 'open call up menu' item.

            menuItems.Add(new MenuItemModel(PhoenixStrings.SendPresetContextMenuItem, false,
                MenuItemGroup.Ptz, new RelayCommand(this.OpenCameraCallUp),
                getIsVisible: ShouldShowPhysicalPtzMenu));

            // Visibility and CanExecute share the same predicate. The command acts at the point
            // recorded when the menu opened.
            menuItems.Add(new MenuItemModel(PhoenixStrings.LinkedPtzCenterOnCursorMenuItem,
                ShouldShowLinkedPtzCenterOnCursorMenu(),
                MenuItemGroup.Ptz, new RelayCommand(this.ExecuteLinkedPtzCenterOnCursor,
                this.CanExecuteLinkedPtzCenterOnCursor),
                getIsVisible: this.ShouldShowLinkedPtzCenterOnCursorMenu));
        }

        private void BuildPixelSearchMenu(List<IMenuItemModel> menuItems)
        {
            // Set here, before the item's initial state is computed from it; the start of the
            // build cleared it.
            _isPixelSearchPossible = _dataSource.IsPixelSearchEnabled;

            //Pixel Search
            menuItems.Add(new PixelSearchMenuItemModel(
                PhoenixStrings.PixelSearchMenuHeader,
                ShouldShowPixelSearchItem(),
                MenuItemGroup.Core,
                PixelSearchCommand,
                ShouldShowPixelSearchItem));
        }

        private void BuildMappingMenu(List<IMenuItemModel> menuItems)
        {
            // The separator and the item share GetAndUpdateMapContextMenuItemVisibility, so both
            // appear only while a map is loaded. The centre message is built once from the
            // source's ID, its number as text and its system ID, so it reflects the source at
            // build time.
            menuItems.Add(new SeparatorMenuItemModel(MenuItemGroup.Mapping, GetAndUpdateMapContextMenuItemVisibility));
            //Center Camera on map
            menuItems.Add(new MenuItemModel<CenterCameraOnMapMessage>(PhoenixStrings.CenterOnMap, false,
                MenuItemGroup.Mapping,
                new RelayCommand<CenterCameraOnMapMessage>(this.CellViewContextMenu_CenterOnMapClicked),
                new CenterCameraOnMapMessage(this._dataSource.ID, cameraNumber: this._dataSource.Number.ToString(),
                    systemId: this._dataSource.SystemId),
                getIsVisible: GetAndUpdateMapContextMenuItemVisibility));
        }

        // This is currently unused, ready when we get there. 
        // ReSharper disable once UnusedParameter.Local
        private void BuildViewMenu(List<IMenuItemModel> menuItems,
            IList<IMenuItemModel> menuItemsToSynchronize)
        {
        }

        #region SequenceMenuItems

        /// <summary>
        /// Looks up the cell each time. With no cell, or a tab mode that is neither a plain nor an
        /// alarm sequence, nothing happens.
        /// </summary>
        private void PauseSequence()
        {
            var _cellViewModel = _cellContextMenuHelper.VideoCellViewModel;
            if (_cellViewModel == null)  return;

            if (_cellViewModel.ParentTabViewModel.TabModeViewModel is SequenceTabModeViewModel sequenceBuffer)
            {
                sequenceBuffer.PauseSequenceCommand.Execute(null);
            }
            else if (_cellViewModel.ParentTabViewModel.TabModeViewModel is AlarmSequenceTabModeViewModel alarmSequenceBuffer)
            {
                alarmSequenceBuffer.PauseSequenceCommand.Execute(null);
            }
        }

        private void StartSequence()
        {
            var _cellViewModel = _cellContextMenuHelper.VideoCellViewModel;
            if (_cellViewModel == null) return;

            if (_cellViewModel.ParentTabViewModel.TabModeViewModel is SequenceTabModeViewModel sequenceBuffer)
            {
                sequenceBuffer.StartSequenceCommand.Execute(null);
            }
            else if (_cellViewModel.ParentTabViewModel.TabModeViewModel is AlarmSequenceTabModeViewModel alarmSequenceBuffer)
            {
                alarmSequenceBuffer.StartSequenceCommand.Execute(null);
            }
        }

        /// <summary>
        /// Start is offered only while the tab is in SequenceTabModeViewModel mode and not playing;
        /// ShouldShowStopSequenceItem offers pause only while it is playing.
        /// </summary>
        public bool ShouldShowStartSequenceItem()
        {
            return _cellContextMenuHelper.ParentTabViewModel.TabModeViewModel is SequenceTabModeViewModel vmb &&
                !vmb.IsPlaying;
        }

        public bool ShouldShowStopSequenceItem()
        {
            return _cellContextMenuHelper.ParentTabViewModel.TabModeViewModel is SequenceTabModeViewModel vmb &&
                vmb.IsPlaying;
        }

        #endregion

        /// <summary>
        /// Adds a single Relays and Aux item whose children come from the device's aux and relay
        /// response. The item stays hidden when the response is null or has neither kind. Otherwise
        /// it lists relay items, then a separator if both kinds exist, then aux commands.
        /// </summary>
        private async Task BuildRelaysAndAuxContextMenu(List<IMenuItemModel> menuItems)
        {
            //We use push and pop style to see if one or both of the relays and
            //Aux menus should become visible.
            IMenuItemModel relaysMenuItem = new MenuItemModel(
                PhoenixStrings.RelaysAndAuxMenuItem,
                false,
                MenuItemGroup.Relay);
            menuItems.Add(relaysMenuItem);

            AuxAndRelayCommandsResponse retrievedRelayCallback = await _haveAuxRelays.Get();
            if (retrievedRelayCallback == null || (!retrievedRelayCallback.HasAuxCommands &&
                                                   !retrievedRelayCallback.HasRelayCommands))
            {
                relaysMenuItem.IsVisible = false;
            }
            else
            {
                relaysMenuItem.IsVisible = true;
                if (retrievedRelayCallback.HasRelayCommands)
                {
                    // Fallback numbering counts only unnamed relays, in enumeration order. For
                    // outputs named Gate, empty and null, the labels become Gate, then RelayText
                    // formatted with 1, then RelayText formatted with 2.
                    int i = 1;
                    List<RelayMenuItemModel> sortableRelayMenuItemModels = new List<RelayMenuItemModel>();
                   
                    foreach (var relayOutput in retrievedRelayCallback.RelayOutputs)
                    {
                        string name = string.IsNullOrEmpty(relayOutput.Name)
                            ? string.Format(PhoenixStrings.RelayText, i++)
                            : relayOutput.Name;

                        string prefix = PhoenixStrings.ActivateRelayText;
                        // Each relay yields two items, activate and then deactivate, labelled as
                        // the prefix followed by the quoted name. Name and prefix are also passed
                        // separately for sorting.
                        RelayMenuItemModel relayModel = new RelayMenuItemModel(
                            $"{prefix} \"{name}\"",
                            MenuItemGroup.Relay,
                            new AsyncDelegateCommand<ISerRelayOutput>(RelayActivate),
                            relayOutput,
                            name,
                            prefix);
                        sortableRelayMenuItemModels.Add(relayModel);

                        prefix = PhoenixStrings.DeactivateRelayText;
                        relayModel = new RelayMenuItemModel(
                            $"{prefix} \"{name}\"",
                            MenuItemGroup.Relay,
                            new AsyncDelegateCommand<ISerRelayOutput>(RelayDeactivate),
                            relayOutput,
                            name,
                            prefix);
                        sortableRelayMenuItemModels.Add(relayModel);
                    }

                    // Ordered by SortableRelayMenuItemComparer first and then by the action prefix
                    // in natural string order. Adding the items one by one keeps that order in the
                    // submenu.
                    var alphabeticalReOrdering = sortableRelayMenuItemModels.OrderBy(r => r, new SortableRelayMenuItemComparer())
                        .ThenBy(r => r.SortCriteria.Action, new StringNaturalComparer()).ToList();
                    foreach (var relayMenuItemModel in alphabeticalReOrdering)
                    {
                        relaysMenuItem.AddSubMenuItem(relayMenuItemModel);
                    }
                }
                if (retrievedRelayCallback.HasRelayCommands && retrievedRelayCallback.HasAuxCommands)
                {
                    var separatorItem = new SeparatorMenuItemModel(MenuItemGroup.Relay);
                    separatorItem.IsVisible = true;
                    relaysMenuItem.AddSubMenuItem(separatorItem);
                }
                if (retrievedRelayCallback.HasAuxCommands)
                {
                    // Aux commands are sorted by their Type enum value. The counter starts at -1
                    // and rises only on Generic commands, so generic commands are numbered from 0
                    // in the order they appear: three generic commands are labelled with 0, 1 and
                    // 2.
                    int counter = -1;
                    foreach (var auxCommand in retrievedRelayCallback.AuxiliaryCommands
                                 .OrderBy(ac => ac.Type))
                    {
                        if (auxCommand.Type == AuxiliaryCommandType.Generic)
                            counter++;
                        string auxCommandString = this.GetAuxiliaryCommandString(auxCommand, counter);
                        relaysMenuItem.AddSubMenuItem(new MenuItemModel<ISerAuxiliaryCommand>(auxCommandString, true,
                            MenuItemGroup.Relay,
                            new AsyncDelegateCommand<ISerAuxiliaryCommand>(this.TriggerAuxiliaryCommand),
                            auxCommand));
                    }
                }
            }
        }

        /// <summary>
        /// Known aux types map to fixed labels. Generic and any type not listed fall through to a
        /// label formatted from the running generic number and the vendor command string.
        /// </summary>
        private string GetAuxiliaryCommandString(ISerAuxiliaryCommand auxiliaryCommand, int genericCount)
        {
            switch (auxiliaryCommand.Type)
            {
                case AuxiliaryCommandType.AutoIR:
                    return PhoenixStrings
                        .IRIlluminatorAutoText;
                case AuxiliaryCommandType.IROn:
                    return PhoenixStrings.IRIlluminatorOnText;
                case AuxiliaryCommandType.IROff:
                    return PhoenixStrings.IRIlluminatorOffText;
                case AuxiliaryCommandType.WasherOn:
                    return PhoenixStrings.TriggerWasherText;
                case AuxiliaryCommandType.WasherOff:
                    return PhoenixStrings.StopWasherText;
                case AuxiliaryCommandType.WashProcedureOn:
                    return PhoenixStrings.TriggerWashingProcedureText;
                case AuxiliaryCommandType.WashProcedureOff:
                    return PhoenixStrings.StopWashingProcedureText;
                case AuxiliaryCommandType.WiperOn:
                    return PhoenixStrings.WiperOnText;
                case AuxiliaryCommandType.WiperOff:
                    return PhoenixStrings.WiperOffText;
                case AuxiliaryCommandType.Generic:
                default:
                    return string.Format(PhoenixStrings.GenericAuxCommandText, genericCount,
                        auxiliaryCommand.VendorCommand);
            }
        }

        /// <summary>
        /// Relay and aux actions do not throw back to the command. Failures go to the helper, which
        /// turns them into a cell notification.
        /// </summary>
        private async Task TriggerAuxiliaryCommand(ISerAuxiliaryCommand auxiliaryCommand)
        {
            try
            {
                await auxiliaryCommand.Trigger();
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        /// <summary>
        /// Same error handling as TriggerAuxiliaryCommand; the relay item's command parameter is
        /// the relay output itself.
        /// </summary>
        private async Task RelayActivate(ISerRelayOutput relay)
        {
            try
            {
                await relay.ActivateRelayAsync();
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        private async Task RelayDeactivate(ISerRelayOutput relay)
        {
            try
            {
                await relay.DeactivateRelayAsync();
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        /// <summary>
        /// Enables or disables the PTZ group, but only for DVR-type sources; other device types are
        /// left as they are. An item with children has its children changed instead, and the parent
        /// keeps its own IsEnabled. UpdatePtzContextMenu passes false while the cell is in
        /// playback.
        /// </summary>
        public void PTZContextMenuInPlayback(bool value)
        {
            if (_dataSource.DeviceInfo.DeviceType != StreamingDeviceType.DVR) return;

            foreach (IMenuItemModel menuItem in MenuItems
                .Where(x => x.MenuItemGroup == MenuItemGroup.Ptz))
            {
                if (menuItem.HasChildren)
                {
                    foreach (IMenuItemModel childMenuItem in menuItem.GetSubMenuItem())
                    {
                        childMenuItem.IsEnabled = value;
                    }
                    continue;
                }

                menuItem.IsEnabled = value;
            }
        }

        /// <summary>
        /// This method will re-build the ptz portion of the context menu of a given cell based upon 
        /// the results from the presets and patterns web service requests.
        /// 
        /// Note: This may need to be called too often, because cells we create SEEM to have 1 second latency between 
        /// creation of the web-service call and the return, an instantiated cell seems to take about 180 milliseconds.
        /// </summary>
        public async Task UpdatePtzContextMenu()
        {
            // ptzItems is a deferred query that is enumerated again at the end. Clearing every PTZ
            // item's children first lets the method run repeatedly without piling up duplicate
            // entries.
            IEnumerable<IMenuItemModel> ptzItems = this.MenuItems
                .Where(x => x.MenuItemGroup == MenuItemGroup.Ptz);

            foreach (IMenuItemModel ec in ptzItems)
            {
                ec.RemoveAllSubMenuItems();
            }
            ISet<IPreset> cameraPresets = null;
            ISet<IPreset> cameraPatterns = null;
            // get presets and patterns from camera.
            Task<ISet<IPreset>> presetsTask = this._ptzAble.PtzController.PresetsAndPatterns.GetPtzPresets(true);
            Task<ISet<IPreset>> patternsTask = this._ptzAble.PtzController.PresetsAndPatterns.GetPtzPatterns(false);

            try
            {
                // A SerenityException from either request is logged and the method goes on with
                // whatever finished. Any other exception is logged and rethrown, which leaves the
                // submenus cleared.
                var _ = Task.WhenAll(presetsTask, patternsTask);
                await _;
            }
            catch (SerenityException ex)
            {
                Log.Error($"Could not get presets or patterns. A SerenityException occurred.", ex);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                throw;
            }


            // order presets and patterns by name (ex. preset-1, preset-2, etc)
            if (presetsTask.Status == TaskStatus.RanToCompletion && presetsTask.Result != null) cameraPresets = new SortedSet<IPreset>(presetsTask.Result, new PresetComparer());
            // Each task is checked on its own, so a failed presets request still lets patterns
            // fill in, and the other way round. The first element of the sorted preset set is the
            // one Home triggers.
            if (patternsTask.Status == TaskStatus.RanToCompletion && patternsTask.Result != null) cameraPatterns = new SortedSet<IPreset>(patternsTask.Result, new PresetComparer());

            // Build "Presets" menu options if they exist.
            if (cameraPresets != null && cameraPresets.Any())
            {
                // Home is found by its header. The home suffix is added to the first listed preset
                // only when Home exists, marking the preset that Home's command parameter now
                // points at.
                var firstOrDefault = this.MenuItems
                    .FirstOrDefault(x => x.MenuItemGroup == MenuItemGroup.Ptz &&
                                         x.Header.Equals(PhoenixStrings.HomePresetMenuItem));
                var homeMenuItem = firstOrDefault as IMenuItemModel<IPreset>;
                bool bFirstPreset = false;
                if (homeMenuItem != null)
                {
                    homeMenuItem.CommandParameter = cameraPresets.First();
                    bFirstPreset = true;
                }

                var presetsMenuItem = this.MenuItems
                    .FirstOrDefault(x =>
                        x.MenuItemGroup == MenuItemGroup.Ptz &&
                        x.Header.Equals(PhoenixStrings.PresetsMenuItem));
                foreach (IPreset preset in cameraPresets)
                {
                    string presetText = GetPresetText(preset);

                    // Each preset entry carries trigger, delete and reposition commands; the
                    // preset's own CanDelete and CanReposition flags go with the last two.
                    var presetMenuItem = new PresetMenuItemModel(bFirstPreset == true ? presetText + " (" +
                        PhoenixStrings.NewPresetHomeHeaderItem + ")" : presetText, false, MenuItemGroup.Ptz,
                        new AsyncDelegateCommand<IPreset>(PresetOrPatternClicked), preset,
                        new RelayCommand<IPreset>(this.CellViewContextMenu_PresetDelete), preset.CanDelete,
                        new RelayCommand<IPreset>(this.CellViewContextMenu_RepositionPreset), preset.CanReposition);
                    if (presetsMenuItem != null) presetsMenuItem.AddSubMenuItem(presetMenuItem);
                    //Only the first gets this
                    bFirstPreset = false;
                }
            }

            // Determine if we have permission to add presets to the current device before showing the add preset menu.
            bool hasAddPresetPermission = await this._ptzAble.PtzController.PresetsAndPatterns.HasAddDigitalPresetPermission();
            // The digital preset permission is asked first, and the general add-preset permission
            // is queried only when that answer is false.
            if (!hasAddPresetPermission)
            {
                //For a zoom camera there isn't a better way of determining this.
                hasAddPresetPermission = await this._ptzAble.PtzController.PresetsAndPatterns.HasAddPresetPermission();
            }
            if (hasAddPresetPermission)
            {
                var presetMenuItem = this.MenuItems
                    .FirstOrDefault(x => x.MenuItemGroup == MenuItemGroup.Ptz &&
                                         x.Header.Equals(PhoenixStrings.PresetsMenuItem));

                // Set up add preset item
                if (presetMenuItem != null && presetMenuItem.HasChildren)
                {
                    // The separator goes in only when Presets already has entries, so a camera
                    // without presets shows just Add Preset.
                    presetMenuItem.AddSubMenuItem(new SeparatorMenuItemModel(MenuItemGroup.Ptz));
                }
                // Sources with IsPTZ open the add-preset window in index mode; others add a preset
                // at the current position.
                var addPresetSubItem = new MenuItemModel(
                    PhoenixStrings.AddPresetText,
                    false,
                    MenuItemGroup.Ptz,
                    _dataSource.IsPTZ ? new RelayCommand(() => AddPresetViaIndex()) : new RelayCommand(() => AddPreset())
                );

                if (presetMenuItem != null) presetMenuItem.AddSubMenuItem(addPresetSubItem);
            }

            IMenuItemModel topLevelPatternMenuItem = this.MenuItems
                .FirstOrDefault(x => x.MenuItemGroup == MenuItemGroup.Ptz &&
                                     x.Header.Equals(PhoenixStrings.PatternMenuItem));
            if (cameraPatterns != null && cameraPatterns.Any())
            {
                // Stop first asks the service to halt patterns. If that reports false, a plain PTZ
                // stop is sent instead.
                IMenuItemModel patternStopMenuItem = new MenuItemModel(
                    PhoenixStrings.PatternStopMenuItem,
                    false,
                    MenuItemGroup.Ptz, new AsyncDelegateCommand(async () =>
                    {
                        if (!await _ptzAble.PtzController.PresetsAndPatterns.HaltPatterns())
                            await _ptzAble.PtzController.Stop();
                    }));

                if (topLevelPatternMenuItem != null)
                    topLevelPatternMenuItem.AddSubMenuItem(patternStopMenuItem);

                if (topLevelPatternMenuItem != null)
                    topLevelPatternMenuItem.AddSubMenuItem(new SeparatorMenuItemModel(MenuItemGroup.Ptz));

                // Add Patterns.
                foreach (var preset in cameraPatterns)
                {
                    IMenuItemModel<IPreset> presetMenuItem = new MenuItemModel<IPreset>(GetPresetText(preset), false,
                        MenuItemGroup.Ptz, new AsyncDelegateCommand<IPreset>(PresetOrPatternClicked), preset);

                    if (topLevelPatternMenuItem != null)
                        topLevelPatternMenuItem.AddSubMenuItem(presetMenuItem);
                }
            }
            else
            {
                // With no patterns, or a failed patterns request, the Pattern item still gets a
                // None entry so it is never empty.
                IMenuItemModel noPatternsMenuItem = new NoneMenuItemModel(PhoenixStrings.NoPatternsText,
                    MenuItemGroup.Ptz);
                if (topLevelPatternMenuItem != null)
                    topLevelPatternMenuItem.AddSubMenuItem(noPatternsMenuItem);
            }

            // Once all children are in place each PTZ item refreshes its collection and visibility
            // is recomputed. Pixel search takes precedence: while it is enabled the whole PTZ
            // group is hidden; otherwise items are enabled unless the cell is in playback.
            foreach (IMenuItemModel menuItem in ptzItems)
            {
                menuItem.UpdateCollection();
            }

            await ShowPtzContextMenu();

            if (_cellContextMenuHelper.VideoCellViewModel?.PixelSearchViewModel.IsEnabled ?? false)
            {
                HidePtzContextMenu();
            }
            else
            {
                PTZContextMenuInPlayback(!_cellPlaybackHelper.IsPlaybackMode());
            }
        }

        /// <summary>
        /// Hides only the top-level PTZ items; their children are not changed.
        /// </summary>
        public void HidePtzContextMenu()
        {
            foreach (IMenuItemModel menuItem in this.MenuItems
                .Where(x => x.MenuItemGroup == MenuItemGroup.Ptz))
            {
                menuItem.IsVisible = false;
            }
        }

        /// <summary>
        /// Recomputes the PTZ group's visibility after the submenus change. Only non-separator
        /// items with a command or children re-run GetIsVisible, and they count as visible when no
        /// delegate was given; other items keep their current visibility.
        /// </summary>
        public async Task ShowPtzContextMenu()
        {
            var ptzMenuItems = MenuItems
                .Where(x => x.MenuItemGroup == MenuItemGroup.Ptz)
                .ToList();

            if (ptzMenuItems is null)
            {
                throw new ArgumentNullException("The Ptz menu item was not found.");
            }

            foreach (var ptzItem in ptzMenuItems)
            {
                ptzItem.UpdateCollection();

                // Need to update IsVisible on any menu item with a command or children.  
                if (ptzItem.MenuItemCommand != null || ptzItem.HasChildren)
                {
                    if (!(ptzItem is SeparatorMenuItemModel))
                        ptzItem.IsVisible = ptzItem.GetIsVisible?.Invoke() ?? true;
                }
            }


            // Home and Send Preset depend on real presets: Presets must contain at least one
            // PresetMenuItemModel. An Add Preset entry on its own leaves both hidden.
            var presetsExist = ptzMenuItems.Any(x =>
                    x.Header.Equals(PhoenixStrings.PresetsMenuItem) && x.HasChildren && x.HasChildrenOfType<PresetMenuItemModel>());
            var homePresetToggle = ptzMenuItems.FirstOrDefault(x => x.Header.Equals(PhoenixStrings.HomePresetMenuItem));
            if (homePresetToggle != null) homePresetToggle.IsVisible = presetsExist;
            var sendPresetToggle = MenuItems.FirstOrDefault(x =>
                x.Header.Equals(PhoenixStrings.SendPresetContextMenuItem));
            if (sendPresetToggle != null) sendPresetToggle.IsVisible = presetsExist;
            var refreshPresetsAndPatterns = ptzMenuItems.FirstOrDefault(x =>
                x.Header.Equals(PhoenixStrings.RefreshPatternsAndPresetsText));
            // Refresh visibility comes from the service and overrides the predicate applied above.
            var hasRefreshPresetsAndPatternsPermission =
                await this._ptzAble.PtzController.PresetsAndPatterns.IsRefreshPresetsAndPatternsAvailable();
            if (refreshPresetsAndPatterns != null)
                refreshPresetsAndPatterns.IsVisible = hasRefreshPresetsAndPatternsPermission;

            // Separators show only if at least one non-separator PTZ item is visible, so a hidden
            // PTZ group leaves no stray separator.
            var menuItemsHaveVisibleChildren = ptzMenuItems.Any(x => x.IsVisible && !(x is SeparatorMenuItemModel));
            foreach (var separatorItem in ptzMenuItems
                .Where(x => x is SeparatorMenuItemModel))
                separatorItem.IsVisible = menuItemsHaveVisibleChildren;
        }

        /// <summary>
        /// Clears ShouldSendStopOnExit before triggering, whereas delete and reposition set it to
        /// true. Errors become cell notifications.
        /// </summary>
        private async Task PresetOrPatternClicked(IPreset preset)
        {
            try
            {
                this._ptzAble.PtzController.ShouldSendStopOnExit = false;
                await preset.Trigger();
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        /// <summary>
        /// Reloads presets and patterns on the service, then re-initializes the controller. The
        /// menu is rebuilt only when Initialize returns true. Any exception is only logged, so a
        /// failed refresh leaves the current menu in place.
        /// </summary>
        private async Task RefreshPresetsAndPatternsClicked()
        {
            try
            {
                await this._ptzAble.PtzController.PresetsAndPatterns.RefreshPresetsAndPatterns();
                if (await this._ptzAble.PtzController.Initialize())
                {
                    await this.UpdatePtzContextMenu();
                }
                else
                {
                    Log.Debug("_ptzController was not a PhysicalPtzController");
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        // Add preset via preset index.
        // This function will show a dialog where user enter preset index, then will 
        // save pan/tilt/zoom values associating to preset index
        private void AddPresetViaIndex()
        {
            this.AddPreset(true);
        }

        // Add preset via current position
        // This function will save pan/tilt/zoom values associating to the preset using current camera location.
        private void AddPreset(bool addViaIndex = false)
        {
            // The window view model receives the controller, the window manager, this menu view
            // model and the index flag; the preset is created from within that window.
            AddPresetWindowViewModel vm =
                new AddPresetWindowViewModel(this._ptzAble.PtzController, this._globalWindowManager, this,
                    addViaIndex);
            this._globalWindowManager.ShowAddPresetWindow(vm);
        }

        /// <summary>
        /// Reached only from the confirmation dialog's Delete button. On success the PTZ menu is
        /// rebuilt so the deleted preset disappears. If Delete returns false, an error dialog names
        /// the preset by its display text.
        /// </summary>
        private async Task PresetDelete(IPreset preset)
        {
            try
            {
                this._ptzAble.PtzController.ShouldSendStopOnExit = true;
                if (await preset.Delete())
                {
                    Log.DebugFormat("delete preset {0}", preset.Name);
                    await this.UpdatePtzContextMenu();
                }
                else
                {
                    Log.DebugFormat("Did NOT delete preset {0}", preset.Name);
                    var vm = new ErrorDialogViewModel(PhoenixStrings.PresetDeleteErrorTitle,
                        string.Format(PhoenixStrings.PresetDeleteErrorText, this.GetPresetText(preset)));
                    this._globalWindowManager.ShowErrorDialog(vm);
                }
            }
            catch (Exception e)
            {
                Log.DebugFormat("Got exception, Did NOT delete preset {0}", preset.Name);
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        private void CellViewContextMenu_PresetDelete(IPreset preset)
        {
            try
            {
                // Only the Delete button runs PresetDelete, and Cancel closes the dialog with no
                // action. This catch covers showing the dialog; failures of the delete itself are
                // handled inside PresetDelete.
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.PresetDeleteConfirmationTitle,
                    string.Format(PhoenixStrings.PresetDeleteConfirmationText, this.GetPresetText(preset)),
                    new[]
                    {
                        new DialogButtonModel(PhoenixStrings.DeleteButtonText,
                            new StrongActionRelayCommand(async () =>
                            {
                                await PresetDelete(preset);
                            })),
                        new DialogButtonCancel(PhoenixStrings.CancelButton)
                    }));
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        /// <summary>
        /// Follows the same flow as PresetDelete, but on success it leaves the menu as it is,
        /// because the preset list does not change.
        /// </summary>
        private async Task RepositionPreset(IPreset preset)
        {
            try
            {
                this._ptzAble.PtzController.ShouldSendStopOnExit = true;
                if (await preset.Reposition())
                {
                    Log.DebugFormat("reposition preset {0}", preset.Name);
                }
                else
                {
                    Log.DebugFormat("Did NOT reposition preset {0}", preset.Name);
                    var vm = new ErrorDialogViewModel(PhoenixStrings.RepositionPresetErrorTitle,
                        string.Format(PhoenixStrings.RepositionPresetErrorText, this.GetPresetText(preset)));
                    this._globalWindowManager.ShowErrorDialog(vm);
                }
            }
            catch (Exception e)
            {
                Log.DebugFormat("Got exception, Did NOT reposition preset {0}", preset.Name);
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }
        /// <summary>
        /// Only the OK button runs RepositionPreset; errors while showing the dialog become a cell
        /// notification.
        /// </summary>
        private void CellViewContextMenu_RepositionPreset(IPreset preset)
        {
            try
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.RepositionPresetConfirmationTitle,
                    string.Format(PhoenixStrings.RepositionPresetConfirmationText, this.GetPresetText(preset)),
                    new[]
                    {
                        new DialogButtonModel(PhoenixStrings.OkButton,
                            new StrongActionRelayCommand(async () =>
                            {
                                await RepositionPreset(preset);
                            })),
                        new DialogButtonCancel(PhoenixStrings.CancelButton)
                    }));
            }
            catch (Exception e)
            {
                _cellContextMenuHelper.ExceptionCellNotificationConverter(e);
            }
        }

        /// <summary>
        /// Uses the description when it is non-empty, else the name: a preset named 3 with
        /// description Lobby shows as Lobby, and one with an empty description shows as 3.
        /// </summary>
        private string GetPresetText(IPreset preset)
        {
            return !string.IsNullOrEmpty(preset.Description) ? preset.Description : preset.Name;
        }

        /// <summary>
        /// Declared async void as a command handler, so the caller does not await it. It first
        /// looks up monitor and UI devices with no filters and shows an error dialog when none
        /// exist.
        /// </summary>
        private async void CellViewContextMenu_SendCellClicked()
        {
            // Verify if you have monitors to send a cell to before proceeding
            var monitors = await _securityManager.Repository.Devices.GetUiAndMonitorDevicesAsync(null, null);
            if (!monitors.Any())
            {
                ErrorDialogViewModel vm = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel,
                    PhoenixStrings.NoDestinationsFound, null, 500);
                this._globalWindowManager.ShowErrorDialog(vm);
                return;
            }


            // The playback state is captured before dispatching. The send itself runs through the
            // dispatcher and targets the active tab of the saved view launcher.
            var oldState = _cellContextMenuHelper.GetPlaybackState();
            try
            {
                _dispatcher.Dispatch(() => _sendToHelper.SendDataSourceToSavedViewLauncher(this._dataSource,
                    SavedViewLauncherPosition.ACTIVE_TAB, oldState));
            }
            catch (Exception exception)
            {
                Log.DebugException(exception);
            }
        }

        //Manage Tags
        private void CellViewContextMenu_ManageTagsClicked()
        {
            // Opens the tags window for this single data source, with folder tags resolved from
            // the view model locator.
            FolderTagsViewModel folderTagsVm = CommonViewModelLocator.Resolve<FolderTagsViewModel>();
            List<ISerDataSource> sources = new List<ISerDataSource> { _dataSource };

            TagsWindowViewModel vm = new TagsWindowViewModel(sources, this._securityManager,
                _globalWindowManager, folderTagsVm);
            this._globalWindowManager.ShowTagsWindow(vm);
        }

        private void CellViewContextMenu_OpenCameraConfigInBrowser()
        {
            try
            {
                if (_dataSource.IP != null)
                {
                    var ip = _dataSource.IP.IsIPv6() ? $"[{_dataSource.IP}]" : _dataSource.IP;
                    Process.Start($"http://{ip}");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }
        
        /// <summary>
        /// Does nothing without a data source; otherwise the tools manager opens the source.
        /// </summary>
        private async void ExecuteOpenVxToolbox()
        {
            if (_dataSource != null)
            {
                await _dranetiaToolsManager.Open(_dataSource);
            }
        }

        private void CellViewContextMenu_EditSourceClicked()
        {
            try
            {
                // Re-checks CanEdit at click time rather than relying on the flag computed in
                // Initialize. The dialog gets a model that wraps the source.
                if (this._dataSource != null && this._dataSource.CanEdit)
                {
                    _globalWindowManager.ShowEditDataSourceDialog(new IxmeriaDataSourceModel(this._dataSource), true);
                }
                else
                {
                    Log.Debug("DataSource Edit Link is missing.");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void CellViewContextMenu_CenterOnMapClicked(CenterCameraOnMapMessage message)
        {
            try
            {
                // Broadcast through the default messenger to whatever is registered for
                // CenterCameraOnMapMessage.
                Messenger.Default.Send(message);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// We need to retrieve the map's loaded state in all cases, even if we're not updating the view visibility.
        /// But the menu item must also be visible.  If the map isn't loaded on the client we shouldn't make the option visible
        /// </summary>
        /// <returns></returns>
        private bool GetAndUpdateMapContextMenuItemVisibility()
        {
            // Records the map state for MappingContextMenuLoaded on every evaluation, even when
            // only the visibility is needed.
            this._mappingContextMenuLoaded = this._workspaceManager.IsMapLoaded;
            return this._workspaceManager.IsMapLoaded;
        }

        /// <summary>
        /// Method that will pass the rotation to the helper class which will alert the CellViewModel of the rotation
        /// </summary>
        private void ExecuteRotateCommand(VideoRotation rotation)
        {
            this._cellContextMenuHelper.SetRotate(rotation);
        }

        private void ExecuteSimpleMotionOverlayCommand()
        {
            // Toggles the flag. The advanced overlays are switched off only when the result is on,
            // so turning simple motion off leaves the other overlays untouched.
            _cellContextMenuHelper.ShowSimpleMotionOverlay = !_cellContextMenuHelper.ShowSimpleMotionOverlay;
            if (_cellContextMenuHelper.ShowSimpleMotionOverlay)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffAdvancedAnalytics();
            }
        }

        private void ExecuteAnalyticsOverlayCommand()
        {
            // Same pattern as the simple motion toggle, applied to the drawing-data overlay.
            _cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay = !_cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay;
            if (_cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffAdvancedAnalytics();
            }
        }

        /// <summary>
        /// A plain toggle; it has no exclusivity with the overlays.
        /// </summary>
        private void ExecuteLatencyMeasurementModeCommand()
        {
            _cellContextMenuHelper.ShowLatencyMeasurementTool = !_cellContextMenuHelper.ShowLatencyMeasurementTool;
        }

        private void ExecuteVideoStatsCommand()
        {
            _cellContextMenuHelper.ShowVideoStatsOverlay = !_cellContextMenuHelper.ShowVideoStatsOverlay;
            // After the toggle, the cell's refresh rate is updated.
            this._cellContextMenuHelper.VideoCellViewModel.UpdateRefreshRate();
        }

        /// <summary>
        /// Runs on every menu open. While the pixel search grid is visible the event is marked
        /// handled, which in WPF stops the context menu from opening, though the lazy build below
        /// still runs. The first opening after Initialize builds the menu and fills the PTZ group.
        /// If the stream is already non-functional it hides items straight away. Each top-level
        /// item then refreshes its visibility under the collection's lock.
        /// </summary>
        private async Task ExecuteCellViewContextMenuOpeningCommand(RoutedEventArgs obj)
        {
            var videoVm = _cellContextMenuHelper.VideoCellViewModel;
            if (videoVm?.PixelSearchViewModel.IsGridVisible ?? false)
            {
                obj.Handled = true;
            }

            if (!_isMenuBuilt)
            {
                await this.BuildContextMenu();
                await this.UpdatePtzContextMenu();

                if (videoVm != null && videoVm.StreamErrorMessage.StreamError.IsStreamNonFunctional())
                {
                    await OnStreamError(videoVm.StreamErrorMessage.StreamError);
                }
            }

            lock (this.MenuItems.SynchronizeRoot)
            {
                foreach (var menuItem in this.MenuItems)
                {
                    menuItem.UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Ignores events that do not come from a context menu, and menus without items. It turns
        /// off the popup animation and marks the menu open. It records the mouse position relative
        /// to the PTZ element when one exists, or null otherwise, which makes linked-PTZ centering
        /// do nothing. It then refreshes check marks and raises a change for CellContextMenuOpen.
        /// </summary>
        private void ExecuteCellViewContextMenuOpenedCommand(RoutedEventArgs e)
        {
            var source = e.Source as System.Windows.Controls.ContextMenu;
            if (source == null || source.Items.Count == 0)
            {
                return;
            }
            var popup = source.Parent as Popup;
            if (popup != null)
            {
                popup.PopupAnimation = PopupAnimation.None;
            }
            this._cellContextMenuOpen = true;
            if (this._ptzAble is IHaveElement ptzElement && ptzElement.Element is IInputElement ptzInputElement)
            {
                this._cellContextMenuPoint = Mouse.GetPosition(ptzInputElement);
            }
            else
            {
                this._cellContextMenuPoint = null;
            }
            SynchronizeMenuItems();
            this.NotifyPropertyChanged(nameof(this.CellContextMenuOpen));
        }

        private void ExecuteCellViewContextMenuClosedCommand(RoutedEventArgs e)
        {
            this._cellContextMenuOpen = false;
            // DateTime.Now is local time.
            this._lastPtzContextMenuClose = DateTime.Now;
        }

        /// <summary>
        /// Ignored until the menu has been built. A non-functional stream hides every top-level
        /// item outside the Static group. Any other error value rebuilds the menu and then the PTZ
        /// group.
        /// </summary>
        private async Task OnStreamError(StreamError streamError)
        {
            if (!_isMenuBuilt)
                return;

            if (streamError.IsStreamNonFunctional())
            {
                ToggleItemsVisibility(false, x => x.MenuItemGroup != MenuItemGroup.Static);
            }
            else
            {
                // The PTZ update is chained with ContinueWith, so it starts only after the rebuild
                // finishes.
                await BuildContextMenu()
                    .ContinueWith(async t => await this.UpdatePtzContextMenu());
            }
        }

        /// <summary>
        /// Opens the helper's call-up dialog in preset-trigger mode.
        /// </summary>
        private void OpenCameraCallUp()
        {
            _cellContextMenuHelper.ShowCellCallUpDialog(CallUpDialogMode.TriggerPreset);
        }

        /// <summary>
        /// Requires a data source and the tools application to be present. It gives the item's
        /// initial state at build time and serves as the command's CanExecute.
        /// </summary>
        private bool CanOpenVxToolbox()
        {
            return _dataSource != null && _dranetiaToolsManager.AppExists;
        }

        /// <summary>
        /// Pixel Search is possible only If licensed and conditions are right.
        /// </summary>
        /// <returns></returns>
        private bool CanExecutePixelSearch()
        {
            // Reads the source directly; unlike ShouldShowPixelSearchItem it ignores alarm tabs
            // and sync groups.
            return _dataSource.IsPixelSearchEnabled;
        }

        /// <summary>
        /// Enable Pixel Search on this cell.
        /// </summary>
        private void ExecutePixelSearch()
        {
            // Gives pixel search the parent window of the cell's detail, which may be null, and
            // then enables it. With pixel search enabled, the next UpdatePtzContextMenu hides the
            // PTZ group.
            var cellViewModel = _cellContextMenuHelper.VideoCellViewModel;
            if (cellViewModel != null)
            {
                cellViewModel.PixelSearchViewModel.ParentWindow = cellViewModel.ParentDetail?.ParentWindow;
                cellViewModel.PixelSearchViewModel.IsEnabled = true;
            }
        }

        private bool ShouldShowOpenCameraConfigMenuItem()
        {
            return this._dataSource.IP.HasValue();
        }

        private bool ShouldShowRotateMenu()
        {
            // Hidden for immersive sources that are not generic immersive, and whenever pixel
            // search is enabled; a plain camera and a generic immersive one both show it.
            return !(_cellContextMenuHelper.IsImmersive && !_cellContextMenuHelper.IsGenericImmersive) &&
                _cellContextMenuHelper.IsPixelSearchEnabled == false;
        }

        /// <summary>
        /// Stricter than ShouldShowRotateMenu: any immersive source, generic or not, loses the 180
        /// and 270 options.
        /// </summary>
        private bool ShouldShowNonImmersiveRotateSubMenu()
        {
            return !_cellContextMenuHelper.IsImmersive && _cellContextMenuHelper.IsPixelSearchEnabled == false;
        }

        /// <summary>
        /// The group needs at least one of its three branches to apply and the tab's video quality
        /// to support advanced analytics; both conditions are re-read on each call.
        /// </summary>
        private bool ShouldShowAnalyticOverlaysMenuItemGroup()
        {
            return (ShouldShowSimpleAnalyticsOverlayMenuItem() || ShouldShowAdvancedAnalyticsMenuItem()
                    || ShouldShowOnvifAnalyticsMenuItem()) && this._cellContextMenuHelper.ParentTabViewModel.VideoQualitySupportsAdvancedAnalytics();
        }

        /// <summary>
        /// Simple overlays are offered for any non-immersive source.
        /// </summary>
        private bool ShouldShowSimpleAnalyticsOverlayMenuItem()
        {
            return !_cellContextMenuHelper.IsImmersive;
        }

        /// <summary>
        /// Requires the current user to hold the administrator role and the source to be
        /// non-immersive.
        /// </summary>
        private bool ShouldShowLatencyMeasurementToolMenu()
        {
            return _workspaceManager.CurrentUser.HasAdministratorRole && !_cellContextMenuHelper.IsImmersive;
        }

        /// <summary>
        /// Immersive sources count as PTZ-capable here through their DeviceInfo, so the common PTZ
        /// items appear for them. Pixel search hides all PTZ items.
        /// </summary>
        private bool ShouldShowCommonPtzMenu()
        {
            return (this._dataSource.IsPTZ || _dataSource.DeviceInfo.IsImmersive) &&
                   _cellContextMenuHelper.IsPixelSearchEnabled == false;
        }

        private bool ShouldShowPhysicalPtzMenu()
        {
            return this._dataSource.IsPTZ && _cellContextMenuHelper.IsPixelSearchEnabled == false;
        }

        /// <summary>
        /// False unless the last build found pixel search enabled on the source, and also false in
        /// alarm tabs or when the cell is in a sync group.
        /// </summary>
        private bool ShouldShowPixelSearchItem()
        {
            if (!this._isPixelSearchPossible ||
                _cellContextMenuHelper.ParentTabType == TabType.Alarm ||
                _cellContextMenuHelper.IsInSyncGroup)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only top-level items matching the predicate are changed; their children keep their own
        /// visibility.
        /// </summary>
        private void ToggleItemsVisibility(bool isVisible, Func<IMenuItemModel, bool> predicate)
        {
            lock (_menuItems.SynchronizeRoot)
            {
                foreach (var menuItem in _menuItems.Where(predicate))
                {
                    menuItem.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Requires PTZ availability and linked-PTZ mode; also used as the command's CanExecute.
        /// </summary>
        private bool ShouldShowLinkedPtzCenterOnCursorMenu()
        {
            return _ptzAble.IsPtzAvailable && this._ptzAble.IsInLinkedPtzMode;
        }

        private bool CanExecuteLinkedPtzCenterOnCursor()
        {
            return ShouldShowLinkedPtzCenterOnCursorMenu();
        }

        /// <summary>
        /// Does nothing when no position was recorded because no PTZ element was available when the
        /// menu opened.
        /// </summary>
        private void ExecuteLinkedPtzCenterOnCursor()
        {
            if (this._cellContextMenuPoint.HasValue)
            {
                this._ptzAble.CenterLinkedPtzCameras(this._cellContextMenuPoint.Value);
            }
        }

        /// <summary>
        /// Shared by the advanced group and its leaves. Immersive or unlicensed sources get false.
        /// Without a category it answers whether any advanced behavior type is available, which is
        /// the group-level check. With Zone or Counter it returns the matching overlay flag, and
        /// any other category yields false.
        /// </summary>
        private bool ShouldShowAdvancedAnalyticsMenuItem(OverlayCategory? overlayCategory = null)
        {
            if (!_cellContextMenuHelper.IsImmersive && this._advancedAnalyticsSupport.IsAdvancedAnalyticsLicensed)
            {

                if (!overlayCategory.HasValue)
                {
                    return _advancedAnalyticsSupport.AvailableAdvancedAnalyticsBehaviorTypes.Any();
                }

                if (overlayCategory.HasValue)
                {
                    switch (overlayCategory.Value)
                    {
                        case OverlayCategory.Zone:
                            return _advancedAnalyticsSupport.IsAdvancedAnalyticsZoneOverlaysAvailable;
                        case OverlayCategory.Counter:
                            return _advancedAnalyticsSupport.IsAdvancedAnalyticsCounterOverlaysAvailable;
                        default:
                            break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Toggles bounding boxes. Turning them on switches off simple motion and drawing data,
        /// while the other advanced overlays stay as they are.
        /// </summary>
        private void ExecuteAdvancedAnalyticsBoundingBoxesCommand()
        {
            this._cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes =
                !this._cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes;

            if (_cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffSimpleAndEnhancedAnalytics();
            }
        }

        /// <summary>
        /// Same pattern as bounding boxes, applied to detection zones.
        /// </summary>
        private void ExecuteAdvancedAnalyticsDetectionZonesCommand()
        {
            this._cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones =
                !this._cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones;

            if (_cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffSimpleAndEnhancedAnalytics();
            }
        }

        /// <summary>
        /// Calls ExecuteIfCan on the cell's event viewer command when a cell is present, then
        /// refreshes check marks either way.
        /// </summary>
        private void ExecuteToggleEventViewerCommand()
        {
            var videoCell = _cellContextMenuHelper.VideoCellViewModel;
            if (videoCell == null)
            {
                //Nothing to toggle if the helper is no longer pointing at a valid Video viewmodel
            }
            else
            {
                  videoCell.ToggleEventViewerCommand.ExecuteIfCan();
            }
            SynchronizeMenuItems();
        }

        /// <summary>
        /// Counts follow the lines: turning counting lines on also turns counts on, and turning
        /// them off turns counts off. The count and reset-count commands can execute only while
        /// lines are shown, so counts cannot be switched on by themselves.
        /// </summary>
        private void ExecuteToggleAdvancedAnalyticsCountingLinesCommand()
        {
            this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines =
                !this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines;

            if (_cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffSimpleAndEnhancedAnalytics();
            }

            _cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts =
                _cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines;
        }

        /// <summary>
        /// Can run only while counting lines are on, so it lets the counts be hidden while the
        /// lines stay visible.
        /// </summary>
        private void ExecuteToggleAdvancedAnalyticsCountingLineCountsCommand()
        {
            this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts =
                !this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts;

            if (_cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts)
            {
                // Only one kind of analytics overlay may be shown at a time
                this.TurnOffSimpleAndEnhancedAnalytics();
            }

        }
        /// <summary>
        /// Only toggles the flag; SynchronizeMenuItems refreshes the item's check mark.
        /// </summary>
        private void ExecuteToggleShowResetCountOverlaysCommand()
        {
            this._cellContextMenuHelper.ShowAdvancedAnalyticsResetCountOverlays =
                !this._cellContextMenuHelper.ShowAdvancedAnalyticsResetCountOverlays;
        }
        /// <summary>
        /// Shared CanExecute of the count and reset-count commands.
        /// </summary>
        private bool CanExecuteAdvancedAnalyticsCountingLinesChildCommand()
        {
            return this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines;
        }

        /// <summary>
        /// ONVIF items are offered only for non-immersive sources that have ONVIF analytics and
        /// lack the advanced analytics licence. Without a category the answer is true, Zone
        /// requires zone overlays to be available, and any other category, Counter included, gives
        /// false.
        /// </summary>
        private bool ShouldShowOnvifAnalyticsMenuItem(OverlayCategory? overlayCategory = null)
        {
            if (_cellContextMenuHelper.IsImmersive || !this._advancedAnalyticsSupport.HasOnvifAnalytics ||
                this._advancedAnalyticsSupport.IsAdvancedAnalyticsLicensed)
            {
                return false;
            }

            return overlayCategory == null || (overlayCategory != null &&
                                               overlayCategory == OverlayCategory.Zone &&
                                               _advancedAnalyticsSupport.IsAdvancedAnalyticsZoneOverlaysAvailable);
        }

        /// <summary>
        /// Adjusts all menu items in _menuItemsToSynchronize so IsChecked indicates the right value
        /// </summary>
        private void SynchronizeMenuItems()
        {
            // Iterates a copy, so BuildContextMenu replacing the list during the loop does not
            // disturb it; a null list counts as empty. Items that are not checkable, or that have
            // no GetIsChecked delegate, are skipped.
            var menuItemsForVerification = _menuItemsToSynchronize?.ToList() ?? new List<IMenuItemModel>();
            foreach (var itemForVerification in menuItemsForVerification)
            {
                if (itemForVerification.IsCheckable && itemForVerification.GetIsChecked != null) 
                    itemForVerification.IsChecked = itemForVerification.GetIsChecked();
            }
        }

        /// <summary>
        /// Clears each simple overlay flag only if it is set, so flags that are already off are not
        /// assigned again.
        /// </summary>
        private void TurnOffSimpleAndEnhancedAnalytics()
        {
            if (this._cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay)
            {
                this._cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay = false;
            }

            if (this._cellContextMenuHelper.ShowSimpleMotionOverlay)
            {
                this._cellContextMenuHelper.ShowSimpleMotionOverlay = false;
            }
        }

        /// <summary>
        /// Clears every advanced overlay flag, reset-count overlays included, each only when it is
        /// currently set.
        /// </summary>
        private void TurnOffAdvancedAnalytics()
        {
            if (this._cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes)
            {
                this._cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes = false;
            }

            if (this._cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones)
            {
                 this._cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones = false;
            }

            if (this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines)
            {
                this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines = false;
            }

            if (this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts)
            {
                this._cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts = false;
            }

            if (this._cellContextMenuHelper.ShowAdvancedAnalyticsResetCountOverlays)
            {
                this._cellContextMenuHelper.ShowAdvancedAnalyticsResetCountOverlays = false;
            }
        }
    }
}
