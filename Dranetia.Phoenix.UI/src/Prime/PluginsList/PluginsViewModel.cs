/*
 * Backs a WPF plugin list: four filtered views over the available plugins split them by Content
 * and Overlay type, two narrowed by FilterText and two showing every plugin of that type. Mouse
 * events arrive as relay commands; a press records the item and point, and a move past the system
 * drag distance starts DoDragDrop with launch content from the factory. During the drag a preview
 * window shows where a new tab would open, and dropping there sends NewTabWindowMessage.
 * Double-click or LaunchPluginCommand loads the plugin into the next available cell instead, and
 * both paths send ItemLaunchedMessage.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    public class PluginsViewModel : SeViewModelBase
    {
        /// <summary>
        /// Looked up once when the type is first used, so Application.Current must already hold
        /// this resource; as Brush yields null if the resource has another type.
        /// </summary>
        private static readonly Brush DARK_GRAY_BRUSH = Application.Current.FindResource("ExpandedListBackgroundHoverColorBrush") as Brush;
        private Cursor _customCursor;
        /// <summary>
        /// Preview window for a new-tab drop, created when a drag starts and closed by
        /// CleanupDropWindow.
        /// </summary>
        private DragDropWindow _newDropWindow;
        /// <summary>
        /// Press position relative to the pressed item; null means no drag may start, so every new
        /// press and every cleanup resets it.
        /// </summary>
        private Point? _mouseDownCoord;
        /// <summary>
        /// Item under the press, preferred in MouseMove so the drag distance is measured against
        /// the same element.
        /// </summary>
        private System.Windows.Controls.ListBoxItem _mouseDownItem;
        /// <summary>
        /// Set just before DoDragDrop and nulled when Escape is pressed, so a cancelled drag does
        /// not open a new tab.
        /// </summary>
        private SeDragObject _currentDragObject;

        private CollectionView _contentPluginsView;
        private CollectionView _overlayPluginsView;
        private CollectionView _contentPluginsAllView;
        private CollectionView _overlayPluginsAllView;
        /// <summary>
        /// While true, RefreshViews does nothing, letting ClearAllFilters refresh the views once at
        /// its end.
        /// </summary>
        private bool _deferRefresh;
        private string _filterText;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IDragDropManager _dragDropManager;
        private readonly ILaunchContentFactory _launchContentFactory;
        private readonly AvailablePluginList _pluginVM;

        public PluginsViewModel(AvailablePluginList pluginListVM, IWorkspaceManager workspaceManager, IDragDropManager dragDropManager,
                                ILaunchContentFactory launchContentFactory)
        {
            _workspaceManager = workspaceManager;
            _dragDropManager = dragDropManager;
            _pluginVM = pluginListVM;
            _launchContentFactory = launchContentFactory;

            // Each mouse and drag event handler is wrapped as a command so the XAML can bind
            // events to it.
            PluginsListMouseMoveCommand = new RelayCommand<MouseEventArgs>(PluginsList_MouseMove);
            PluginsListPreviewMouseLeftButtonDownCommand = new RelayCommand<MouseEventArgs>(PluginsList_PreviewMouseLeftButtonDown);
            PluginsListGiveFeedbackCommand = new RelayCommand<GiveFeedbackEventArgs>(PluginsList_GiveFeedback);
            PluginsListQueryContinueDragCommand = new RelayCommand<QueryContinueDragEventArgs>(PluginsList_QueryContinueDragCommand);
            PluginsListPreviewMouseDblClkCommand = new RelayCommand<MouseEventArgs>(PluginsList_MouseDblClk);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand, CanExecuteClearFilterCommand);
            LaunchPluginCommand = new RelayCommand<PluginMetaData>(ExecuteLaunchPluginCommand);

            // All four views share one source and differ only in their filter; for example, a
            // Content plugin named "Map Viewer" with FilterText "view" appears in
            // ContentPluginsView and ContentPluginsAllView only.
            ContentPluginsView = CreateListCollectionView(_pluginVM.AvailablePlugins, ContentPluginsView_FilterPredicate);
            ContentPluginsAllView = CreateListCollectionView(_pluginVM.AvailablePlugins, ContentPluginsAllView_FilterPredicate);
            OverlayPluginsView = CreateListCollectionView(_pluginVM.AvailablePlugins, OverlayPluginsView_FilterPredicate);
            OverlayPluginsAllView = CreateListCollectionView(_pluginVM.AvailablePlugins, OverlayPluginsAllView_FilterPredicate);
        }

        private ListCollectionView CreateListCollectionView(ObservableCollection<PluginMetaData> sourceCollection, Predicate<object> filterPredicate)
        {
            // The filter runs per item when the view is built and again on each Refresh call.
            return new ListCollectionView(sourceCollection)
            {
                Filter = filterPredicate
            };
        }

        private bool ContentPluginsView_FilterPredicate(object item)
        {
            return FilterPluginMetaData(item as PluginMetaData, PluginType.Content, FilterText);
        }

        private bool OverlayPluginsView_FilterPredicate(object item)
        {
            return FilterPluginMetaData(item as PluginMetaData, PluginType.Overlay, FilterText);
        }

        /// <summary>
        /// The All views pass null filter text, so only the plugin type decides membership.
        /// </summary>
        private bool ContentPluginsAllView_FilterPredicate(object item)
        {
            return FilterPluginMetaData(item as PluginMetaData, PluginType.Content, null);
        }

        private bool OverlayPluginsAllView_FilterPredicate(object item)
        {
            return FilterPluginMetaData(item as PluginMetaData, PluginType.Overlay, null);
        }

        /// <summary>
        /// Items that are not PluginMetaData are excluded; the name test is a substring search that
        /// ignores case under the current culture, so "ap" matches "Map Viewer" at index 1.
        /// </summary>
        private bool FilterPluginMetaData(PluginMetaData plugin, PluginType pluginType, string filterText)
        {
            if (plugin == null) return false;

            if (plugin.Type != pluginType) return false;
            if (filterText.IsNullOrEmpty()) return true;

            return plugin.Name.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        public RelayCommand<MouseEventArgs> PluginsListMouseMoveCommand { get; private set; }
        public RelayCommand<MouseEventArgs> PluginsListPreviewMouseLeftButtonDownCommand { get; private set; }
        public RelayCommand<GiveFeedbackEventArgs> PluginsListGiveFeedbackCommand { get; private set; }
        public RelayCommand<QueryContinueDragEventArgs> PluginsListQueryContinueDragCommand { get; private set; }
        public RelayCommand<MouseEventArgs> PluginsListPreviewMouseDblClkCommand { get; private set; }
        public RelayCommand ClearFilterCommand { get; }
        public RelayCommand<PluginMetaData> LaunchPluginCommand { get; }

        protected void PluginsList_GiveFeedback(GiveFeedbackEventArgs e)
        {
            // Acts only during a drag started by this view model, when both the custom cursor and
            // the preview window exist.
            if (_customCursor == null || _newDropWindow == null) return;

            if (e.Effects == DragDropEffects.Copy)
            {
                // user is dragging over a TabItem, which
                // means it's going to be dropped onto an existing TabItem
                CursorHelper.SetFeedbackCursor(e, _customCursor);
                if (_newDropWindow.IsActive)
                    _newDropWindow.Hide();
            }
            else if (e.Effects == DragDropEffects.None || e.Effects == DragDropEffects.Scroll)
            {
                // user is not dragging over any TabItem,
                // so they are dragging over the TabControl to create a new one
                CursorHelper.SetFeedbackCursor(e, _customCursor);
                if (!_newDropWindow.IsActive)
                {
                    _newDropWindow.UpdateWindowLocation();
                    _newDropWindow.Show();
                }
            }
            else
            {
                // Any other effect passes null to CursorHelper instead of the custom cursor.
                CursorHelper.SetFeedbackCursor(e, null);
            }

            e.Handled = true;
        }

        protected void PluginsList_PreviewMouseLeftButtonDown(MouseEventArgs e)
        {
            // Reset first so that a press off an item, or during another drag, leaves no stale
            // start point for MouseMove.
            _mouseDownCoord = null;
            _mouseDownItem = null;
            var listBoxItem = GetParentListBoxItem(e);
            if (listBoxItem != null && DragHelper.IsValidOriginalSource(e.OriginalSource))
            {
                // While the drag manager reports an active drag source, a press records nothing,
                // so a second drag cannot begin.
                if (_dragDropManager.CurrentDragSource == null)
                {
                    _mouseDownCoord = e.GetPosition(listBoxItem);
                    _mouseDownItem = listBoxItem;
                }
            }
        }

        private System.Windows.Controls.ListBoxItem GetParentListBoxItem(MouseEventArgs e)
        {
            var item = e.OriginalSource as FrameworkElement;
            // Walks up from the clicked visual, such as text or an image, to its ListBoxItem; a
            // source that is not a FrameworkElement gives null.
            if ((item != null) && (!(item is System.Windows.Controls.ListBoxItem)))
            {
                item = item.FindVisualParent<System.Windows.Controls.ListBoxItem>();
            }
            return item as System.Windows.Controls.ListBoxItem;
        }

        protected void PluginsList_MouseMove(MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // The item captured on press is preferred, falling back to the item now under the
                // pointer.
                var listBoxItem = _mouseDownItem;
                if (listBoxItem == null)
                {
                    listBoxItem = GetParentListBoxItem(e);
                }
                if (listBoxItem != null && _mouseDownCoord.HasValue && DragHelper.IsValidOriginalSource(e.OriginalSource))
                {
                    var mouseDownCoord = e.GetPosition(listBoxItem);
                    // The drag begins once either axis moves at least the system minimum; if both
                    // minimums are 4, a press at (10,10) and a move to (13,14) starts it on the Y
                    // axis.
                    if ((Math.Abs(mouseDownCoord.X - _mouseDownCoord.Value.X) >= SystemParameters.MinimumHorizontalDragDistance) || (Math.Abs(mouseDownCoord.Y - _mouseDownCoord.Value.Y) >= SystemParameters.MinimumVerticalDragDistance))
                    {
                        var plugin = listBoxItem.DataContext as PluginMetaData;
                        if (plugin != null)
                        {
                            var payloadContent = _launchContentFactory.Get(plugin);
                            var dragObject = new SeDragObject(_launchContentFactory.GenericPayloadType, payloadContent);
                            // Continues only when the drag object exposes data under the factory's
                            // generic payload type.
                            if (dragObject.GetDataPresent(_launchContentFactory.GenericPayloadType))
                            {
                                // The cursor image is built from the item and disposed in the
                                // outer finally, however the drag ends.
                                _customCursor = CursorHelper.CreateCursor(listBoxItem, 5, 5, true, DARK_GRAY_BRUSH);

                                try
                                {
                                    // calc the percent of the screen for the area dragged onto:
                                    var percentageOfScreenRect = _workspaceManager.GetPercentageOfScreenRectFromPoint(mouseDownCoord,
                                                                                        Settings.Default.DefaultTabAsPercentOfScreen);

                                    // Any earlier preview window is closed before a new one, sized
                                    // from the screen percentage, replaces it.
                                    CleanupDropWindow();
                                    _newDropWindow = new DragDropWindow(listBoxItem, percentageOfScreenRect.Width, percentageOfScreenRect.Height);

                                    var sourceElement = e.Source as UIElement;

                                    //send message to let TabWindow and TabItems hidden/displayed valid drop targets
                                    Messenger.Default.Send(new NotifyDropTargetsMessage(sourceElement, dragObject));

                                    _currentDragObject = dragObject;
                                    try
                                    {
                                        // DoDragDrop blocks until drop or cancel, with Copy as the
                                        // only allowed effect; GiveFeedback and QueryContinueDrag
                                        // run while it waits.
                                        var result = DragDrop.DoDragDrop(sourceElement, dragObject, DragDropEffects.Copy);
                                        // None means no target accepted the copy; unless Escape
                                        // nulled the drag object or it reports cancelled, the drop
                                        // becomes a new tab at the preview window's placement.
                                        if (_currentDragObject != null && !_currentDragObject.IsCancelled && (result == DragDropEffects.None))
                                        {
                                            var droppedPosition = _newDropWindow.GetPlacement();

                                            //Process it...
                                            Messenger.Default.Send(new NewTabWindowMessage(droppedPosition, null, null, null, null, plugin,
                                                                                            null, null, null, LaunchContentSourceTriggerType.DRAG_AND_DROP));

                                            Mouse.Capture(null);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.DebugException(ex);
                                    }
                                    finally
                                    {
                                        // Runs after a drop, a cancel or a logged exception: drag
                                        // state is reset, targets are told the drag is over, and
                                        // ItemLaunchedMessage is sent in every case.
                                        e.Handled = true;
                                        CleanupDragDrop();
                                        //send message to let TabWindow and TabItems hide/show valid drop targets
                                        Messenger.Default.Send(new NotifyDropTargetsMessage(null, dragObject));
                                        Messenger.Default.Send(new ItemLaunchedMessage(plugin, this));
                                    }
                                }
                                finally
                                {
                                    _customCursor?.Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CleanupDragDrop()
        {
            // Clears every piece of drag state so the next press starts fresh; runs both at drag
            // end and after a launch.
            _mouseDownCoord = null;
            _mouseDownItem = null;
            _currentDragObject = null;
            CursorHelper.OverrideCursor(null);
            CleanupDropWindow();
        }

        private void CleanupDropWindow()
        {
            // Repeated calls do nothing once the window has been closed and nulled.
            if (_newDropWindow != null)
            {
                _newDropWindow.Close();
                _newDropWindow = null;
            }
        }

        protected void PluginsList_QueryContinueDragCommand(QueryContinueDragEventArgs e)
        {
            // Nulling the drag object makes the post-drag check in MouseMove skip the new-tab
            // path.
            if (e.EscapePressed)
            {
                _currentDragObject = null;
                e.Action = DragAction.Cancel;
            }
            else
            {
                // Only drags with a preview window are steered: while the left button is held the
                // window's location is updated, and releasing the button forces a Drop.
                if (_newDropWindow != null)
                {
                    if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != DragDropKeyStates.None)
                    {
                        _newDropWindow.UpdateWindowLocation();
                        e.Action = DragAction.Continue;
                        e.Handled = true;
                    }
                    else
                    {
                        e.Action = DragAction.Drop;
                        e.Handled = true;
                    }
                }
            }
        }

        private void PluginsList_MouseDblClk(MouseEventArgs e)
        {
            // A double-click with Control held is not handled here.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                var listBoxItem = GetParentListBoxItem(e);
                if (listBoxItem != null)
                {
                    var plugin = listBoxItem.DataContext as PluginMetaData;
                    if (plugin != null)
                    {
                        LaunchPlugin(plugin);
                        e.Handled = true;
                    }
                }
            }
        }

        private bool CanExecuteClearFilterCommand()
        {
            return FilterText.HasValue();
        }

        private void ExecuteClearFilterCommand()
        {
            ClearAllFilters();
        }

        public CollectionView ContentPluginsView
        {
            get { return _contentPluginsView; }
            private set { Set(ref _contentPluginsView, value); }
        }

        public CollectionView OverlayPluginsView
        {
            get { return _overlayPluginsView; }
            private set { Set(ref _overlayPluginsView, value); }
        }

        public CollectionView ContentPluginsAllView
        {
            get { return _contentPluginsAllView; }
            private set { Set(ref _contentPluginsAllView, value); }
        }

        public CollectionView OverlayPluginsAllView
        {
            get { return _overlayPluginsAllView; }
            private set { Set(ref _overlayPluginsAllView, value); }
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // The views refresh only when Set reports a change, so assigning the same text
                // does nothing.
                if (Set(ref _filterText, value))
                {
                    RefreshViews();
                    // ClearFilterCommand's enabled state depends on FilterText, so it is
                    // re-evaluated on every change.
                    ClearFilterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void RefreshViews()
        {
            // Only the filtered views refresh, because the All views ignore FilterText.
            if (!_deferRefresh)
            {
                ContentPluginsView.Refresh();
                OverlayPluginsView.Refresh();
            }
        }

        private void ClearAllFilters()
        {
            // The deferral stops the FilterText setter from refreshing, and the finally refreshes
            // once even if the setter throws.
            _deferRefresh = true;
            try
            {
                FilterText = null;
            }
            finally
            {
                _deferRefresh = false;
                RefreshViews();
            }
        }

        private void ExecuteLaunchPluginCommand(PluginMetaData plugin)
        {
            LaunchPlugin(plugin);
        }

        private void LaunchPlugin(PluginMetaData plugin)
        {
            // A null plugin is ignored. The launch is reported as DROP_DOWN_LIST for both
            // double-click and command, and any drag state left by the press is then cleared.
            if (plugin != null)
            {
                _workspaceManager.LoadCellSourceInNextAvailableCell(plugin, LaunchContentSourceTriggerType.DROP_DOWN_LIST, false);
                Messenger.Default.Send(new ItemLaunchedMessage(plugin, this));
                CleanupDragDrop();
            }
        }
    }
}
