/*
 * Runs a tab strip's keyboard tab actions and its drag-and-drop of tabs, both as the source and as
 * the target of a drag. A left-button press records a start point, and a mouse move past the
 * system drag threshold starts a WPF drag carrying a SingleTabDragDropManager inside an
 * SeDragObject. During the drag, GiveFeedback and QueryContinueDrag drive a custom cursor and a
 * floating DragDropWindow preview. A drag that ends over no accepting target, without Escape,
 * moves the tab into a new window placed where the preview was. As a target, DragEnter, DragOver
 * and DragLeave maintain IsDropTarget and DropIndex, and Drop either hands the tab to the dragged
 * manager or opens or selects a dragged TabDefinitionModel.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using Dranetia.Phoenix.UI.Login;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Unity;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Monitors;

namespace Dranetia.Phoenix.UI.Tab
{
    public class TabContainerViewModel : TabContainerViewModelBase
    {
        /// <summary>
        /// Cursor built from the tab control's image when a drag starts; the using block in
        /// ExecuteMouseMoveCommand disposes it when that drag ends.
        /// </summary>
        private Cursor _customCursor;
        /// <summary>
        /// Preview window shown while the pointer is over no accepting target; it is closed and set
        /// to null in the finally block after each drag.
        /// </summary>
        private DragDropWindow _newDropWindow;
        /// <summary>
        /// Press position relative to the event source; null means no drag can start, and it is
        /// cleared after every drag.
        /// </summary>
        private Point? _mouseDownCoord;
        /// <summary>
        /// Payload of the drag in progress; Escape sets it to null so the check after DoDragDrop
        /// does not open a new window.
        /// </summary>
        private SeDragObject _currentDragObject;

        protected readonly IDragDropManager _dragDropManager;
        /// <summary>
        /// True while a tab switch waits for the RequestClose callback, so CanExecuteNextTabCommand
        /// returns false and shortcuts cannot start overlapping switches.
        /// </summary>
        private bool _executingNextTabCommand;

        public TabContainerViewModel(ViewModelContext viewModelContext, IWorkspaceManager workspaceManager, ITabLayoutManager layoutManager, IShutdownManager shutdownManager, IDragDropManager dragDropManager, IGlobalWindowManager globalWindowManager, IUnityContainer container, ISecurityManager securityManager, IKeyboardShortcutManager keyboardShortcutManager, ILoginManager loginManager, IViewModelFactory viewModelFactory, ILocalMonitorServiceComponent monitorManager)
            : base(viewModelContext, workspaceManager, layoutManager, shutdownManager, globalWindowManager, container, securityManager, keyboardShortcutManager, loginManager, viewModelFactory, monitorManager)
        {
            _dragDropManager = dragDropManager;
            PreviewMouseLeftButtonDownCommand = new RelayCommand<MouseEventArgs>(ExecutePreviewMouseLeftButtonDownCommand);
            MouseMoveCommand = new RelayCommand<MouseEventArgs>(ExecuteMouseMoveCommand);
            GiveFeedbackCommand = new RelayCommand<GiveFeedbackEventArgs>(ExecuteGiveFeedbackCommand);
            QueryContinueDragCommand = new RelayCommand<QueryContinueDragEventArgs>(ExecuteQueryContinueDragCommand);
            DropCommand = new RelayCommand<DragEventArgs>(ExecuteDropCommand);
            DragEnterCommand = new RelayCommand<DragEventArgs>(ExecuteDragEnterCommand);
            DragOverCommand = new RelayCommand<DragEventArgs>(ExecuteDragOverCommand);
            DragLeaveCommand = new RelayCommand<DragEventArgs>(ExecuteDragLeaveCommand);
            NextTabCommand = new RelayCommand<string>(ExecuteNextTabCommand, CanExecuteNextTabCommand);
            SavePresetCommand = new RelayCommand(ExecuteSavePresetCommand, CanExecuteSavePresetCommand);

            // Keyboard shortcuts reach this view model as KeyMappingTriggered messages through the
            // default messenger rather than through input bindings.
            Messenger.Default.Register<KeyMappingTriggered>(this, ReceiveKeyMappingTriggeredMessage);
        }

        public RelayCommand<MouseEventArgs> PreviewMouseLeftButtonDownCommand { get; private set; }
        public RelayCommand<MouseEventArgs> MouseMoveCommand { get; private set; }
        public RelayCommand<GiveFeedbackEventArgs> GiveFeedbackCommand { get; private set; }
        public RelayCommand<QueryContinueDragEventArgs> QueryContinueDragCommand { get; private set; }
        public RelayCommand<DragEventArgs> DropCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragEnterCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragOverCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragLeaveCommand { get; private set; }
        public RelayCommand<string> NextTabCommand { get; private set; }
        public RelayCommand SavePresetCommand { get; private set; }

        private void ReceiveKeyMappingTriggeredMessage(KeyMappingTriggered message)
        {
            // Only key-down presses that no earlier recipient handled are acted on, so one press
            // fires an action once.
            if (message.PressType == KeyMessageBase.KeyPressType.Up || message.Handled)
                return;

            // Shortcuts apply only when the selected tab has a selected cell; otherwise the
            // message stays unhandled for other recipients.
            if (SelectedTabViewModel?.Capabilities.Navigation.FindSelectedCell() != null)
            {
                switch (message.Action)
                {
                    case PhoenixAction.NewTab:
                        NewTabCommand.ExecuteIfCan();
                        break;
                    case PhoenixAction.NextTab:
                        // NextTabParameter and PreviousTabParameter pick the direction inside
                        // ExecuteNextTabCommand by string comparison.
                        NextTabCommand.ExecuteIfCan(NextTabParameter);
                        break;
                    case PhoenixAction.PreviousTab:
                        NextTabCommand.ExecuteIfCan(PreviousTabParameter);
                        break;
                    case PhoenixAction.SavePreset:
                        SavePresetCommand.ExecuteIfCan();
                        break;
                    case PhoenixAction.CloseTab:
                        SelectedTabViewModel?.TabCloseCommand.ExecuteIfCan();
                        break;
                    default:
                        // Unmatched actions return before Handled is set, leaving the message to
                        // other recipients.
                        return;
                }
                // Set for every matched action, whether or not the command was able to run.
                message.Handled = true;
            }
        }

        private void ExecutePreviewMouseLeftButtonDownCommand(MouseEventArgs e)
        {
            var source = e.Source as IInputElement;

            // A start point is recorded only when the source is an input element, the original
            // source passes the DragHelper check and no other drag source is active.
            if (source != null && DragHelper.IsValidOriginalSource(e.OriginalSource) && _dragDropManager.CurrentDragSource == null)
            {
                _mouseDownCoord = e.GetPosition(source);
            }
        }
        private void ExecuteGiveFeedbackCommand(GiveFeedbackEventArgs e)
        {
            // Feedback is customised only during a drag started by this container, when both the
            // cursor and the preview window exist.
            if (_customCursor == null || _newDropWindow == null)
                return;

            // Move or Copy means a target under the pointer accepts the tab, so the preview window
            // is hidden while the custom cursor stays.
            if (e.Effects == DragDropEffects.Move || e.Effects == DragDropEffects.Copy)
            {
                CursorHelper.SetFeedbackCursor(e, _customCursor);
                if (_newDropWindow.IsActive)
                    _newDropWindow.Hide();
            }
            else if (e.Effects == DragDropEffects.None || e.Effects == DragDropEffects.Scroll)
            {
                // None or Scroll means no target accepts the tab; the preview appears at the
                // pointer to show that releasing here opens a new window.
                CursorHelper.SetFeedbackCursor(e, _customCursor);

                if (!_newDropWindow.IsActive)
                {
                    // Positioned before Show and shown only when not already active, so repeated
                    // feedback events don't call Show again.
                    _newDropWindow.UpdateWindowLocation();
                    _newDropWindow.Show();
                }
            }
            else
            {
                // Any other effect falls back to the default feedback cursor.
                CursorHelper.SetFeedbackCursor(e);
            }

            // Marking the event handled keeps WPF from applying its own default cursor over the
            // one set here.
            e.Handled = true;
        }
        /// <summary>
        /// Async void so the new-window drop can be awaited after DoDragDrop, which blocks until
        /// the drag finishes.
        /// </summary>
        private async void ExecuteMouseMoveCommand(MouseEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                return;

            var source = e.Source as ICustomTabControl;
            var originalSource = e.OriginalSource as DependencyObject;

            // A drag needs a start point recorded by the preview left-button handler.
            if (source == null || !_mouseDownCoord.HasValue || !DragHelper.IsValidOriginalSource(originalSource))
            {
                return;
            }

            var mousePos = e.GetPosition(source);

            // The drag starts only when movement reaches the system minimum on either axis; with
            // both thresholds at 4, a move of (3, 2) returns while (5, 0) continues.
            if (Math.Abs(mousePos.X - _mouseDownCoord.Value.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(mousePos.Y - _mouseDownCoord.Value.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var tabItem = originalSource.FindVisualParent<TabItem>();
            var selectedTabViewModel = SelectedTabViewModel;
            // Only the header of the currently selected tab can be dragged; dragging any other
            // tab's header does nothing.
            if (selectedTabViewModel == null || tabItem == null || tabItem.Content != selectedTabViewModel)
                return;

            // Back up the cells' playback states before the tab is serialized for drag-and-drop.
            // The cells use these states to restore their playback after the tab is dropped.
            PrepareSelectedTabViewModelForDrop();

            using (_customCursor = CursorHelper.CreateCursor(source as UIElement))
            {
                // Create the visual for the new window.
                var tabContainer = source as FrameworkElement;
                // The preview is sized to the active window, so its placement describes a window
                // of the same size.
                _newDropWindow = new DragDropWindow(tabContainer, ActiveWindow.Width, ActiveWindow.Height);

                SingleTabDragDropManager singleTabDragDropManager = new SingleTabDragDropManager(this, selectedTabViewModel);

                // The type key typeof(SingleTabDragDropManager) is what DragEnter and Drop look
                // for with GetDataPresent.
                var data = new SeDragObject(typeof(SingleTabDragDropManager), singleTabDragDropManager);

                // Tells drop targets that a drag with this source and data has begun; the
                // parameterless message in finally ends it.
                Messenger.Default.Send(new NotifyDropTargetsMessage(source as UIElement, data));

                _currentDragObject = data;

                try
                {
                    // Blocks until the drop or cancellation and returns the effect reported by the
                    // target, limited to Move or Copy.
                    var dragDropEffects = DragDrop.DoDragDrop(source as DependencyObject, data, DragDropEffects.Move | DragDropEffects.Copy);

                    // None without cancellation or Escape means the tab was released over no
                    // accepting target, so it moves into a new window at the preview's placement.
                    if (_currentDragObject != null && _currentDragObject.IsCancelled == false && dragDropEffects == DragDropEffects.None)
                    {
                        var coords = _newDropWindow.GetPlacement();
                        await singleTabDragDropManager.DropTabIntoNewWindow(coords);

                    }
                    else
                    {
                        Log.Debug($"Source {nameof(TabContainerViewModel)} did not handle drag/drop with effects={dragDropEffects}.");
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions from the drag or the new-window drop are logged and not rethrown,
                    // so the cleanup in finally still runs.
                    Log.DebugException(exception);
                }
                finally
                {
                    e.Handled = true;
                    // Clearing the start point means the next drag needs a fresh press.
                    _mouseDownCoord = null;
                    _currentDragObject = null;
                    // Clears the cursor override that QueryContinueDrag sets while the button is
                    // held.
                    CursorHelper.OverrideCursor(null);

                    if (_newDropWindow != null)
                    {
                        _newDropWindow.Close();
                        _newDropWindow = null;
                    }

                    Messenger.Default.Send(new NotifyDropTargetsMessage());
                }
            }
        }
        private void ExecuteQueryContinueDragCommand(QueryContinueDragEventArgs e)
        {
            // Escape clears the drag object so the check after DoDragDrop skips the new window
            // whatever effect is returned.
            if (e.EscapePressed)
            {
                _currentDragObject = null;
                e.Action = DragAction.Cancel;
            }
            else if (_newDropWindow != null)
            {
                // While the left button is held, the drag continues with the custom cursor and the
                // preview follows the pointer.
                if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != DragDropKeyStates.None)
                {
                    CursorHelper.OverrideCursor(_customCursor);
                    _newDropWindow.UpdateWindowLocation();
                    e.Action = DragAction.Continue;
                    e.Handled = true;
                }
                else
                {
                    // Releasing the button drops; if no target accepts, DoDragDrop returns None
                    // and the tab goes to a new window.
                    e.Action = DragAction.Drop;
                    e.Handled = true;
                }
            }
        }
        private void PrepareSelectedTabViewModelForDrop()
        {
            var cellViewModels = SelectedTabViewModel?.Capabilities.Cells.CellViewModels;
            if (cellViewModels != null)
            {
                foreach (VideoCellViewModelBase videoCellViewModel in cellViewModels.OfType<VideoCellViewModelBase>())
                {
                    // Only cells in single playback and not in sync playback get an individual
                    // backup; sync state is backed up once for the whole tab below.
                    if (videoCellViewModel.CellPlaybackHelper != null &&
                        !videoCellViewModel.CellPlaybackHelper.HasSyncPlaybackTriggered() && // not in sync playback
                        videoCellViewModel.CellPlaybackHelper.IsSinglePlaybackActive()) // but in single playback
                    {
                        videoCellViewModel.BackupSinglePlaybackState(); // back up its single playback state
                    }
                }
            }
            SelectedTabViewModel?.Capabilities.SyncPlayback.BackupSyncPlaybackState();
        }
        private void ExecuteDragEnterCommand(DragEventArgs e)
        {
            // A tab dragged from a tab container is a Move and tracks an insertion index.
            if (e.Data.GetDataPresent(typeof(SingleTabDragDropManager)))
            {
                IsDropTarget = true;
                DropIndex = CalculateDropIndex(e);
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
            else if (e.Data.GetDataPresent(typeof(TabDefinitionModel)))
            {
                IsDropTarget = true;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
            else
            {
                // Any other data is refused, and -1 marks that there is no insertion point.
                IsDropTarget = false;
                DropIndex = -1;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
        private void ExecuteDragOverCommand(DragEventArgs e)
        {
            // Indexes are updated only after DragEnter has accepted the data.
            if (IsDropTarget)
            {
                DropIndex = CalculateDropIndex(e);
            }
        }

        /// <summary>
        /// Determines index where the dropped tab should be added based on
        /// the pointer location over the tab headers and the current drop index.
        /// </summary>
        /// <param name="e">Dragged event args.</param>
        /// <returns>The index where the tab should be added.</returns>
        private int CalculateDropIndex(DragEventArgs e)
        {
            // Starting from the current DropIndex keeps the last index while the pointer is not
            // over a tab header.
            int newIndex = DropIndex;
            var tabDropCenter = 40; // Half-width in pixels of the region around the center of the hovered tab that keeps the current index

            if (e.Source is ICustomTabControl ctc)
            {
                var position = e.GetPosition(ctc);
                if (ctc.HitTestTabItem(position) is ICustomTabItem hoverTab)
                {
                    if (hoverTab.Content is TabViewModel hoverTabModel)
                    {
                        // IndexOf returns -1 for a view model not in TabViewModels, which yields
                        // -1 or 0 below.
                        newIndex = TabViewModels.IndexOf(hoverTabModel);
                        var p = ctc.TranslatePoint(position, hoverTab as UIElement);
                        var center = hoverTab.ActualWidth / 2;

                        // Inside the center zone the index is sticky; for a tab at index 2 that is
                        // 120 wide (center 60, zone 20 to 100), X = 70 keeps DropIndex 3 but turns
                        // DropIndex 0 into 3, while X = 110 gives 3 and X = 10 gives 2.
                        if (p.X > center - tabDropCenter && p.X < center + tabDropCenter)
                        {
                            if (DropIndex == newIndex || DropIndex == newIndex + 1)
                            {
                                newIndex = DropIndex;
                            }
                            else
                            {
                                newIndex = p.X > center ? newIndex + 1 : newIndex;
                            }
                        }
                        else
                        {
                            newIndex = p.X > center ? newIndex + 1 : newIndex;
                        }
                    }
                }
            }

            return newIndex;
        }

        private void ExecuteDragLeaveCommand(DragEventArgs e)
        {
            if (IsDropTarget)
            {
                // DragHelper.IsMouseInBounds decides whether the pointer is still over the
                // container or has really left it.
                if (DragHelper.IsMouseInBounds(e.Source as FrameworkElement))
                {
                    // Falls back to the slot after the selected tab; with four tabs, selected
                    // index 1 gives 2 and selected index 3 gives 4, which is out of range and
                    // becomes -1.
                    int newIndex = TabViewModels.IndexOf(SelectedTabViewModel) + 1;

                    if (newIndex < 0 || newIndex >= TabViewModels.Count)
                    {
                        newIndex = -1;
                    }

                    DropIndex = newIndex;
                }
                else
                {
                    // Leaving the container ends its role as a target.
                    IsDropTarget = false;
                    DropIndex = -1;
                }

                e.Handled = true;
            }
        }
        private async void ExecuteDropCommand(DragEventArgs e)
        {
            if (!IsDropTarget)
                return;

            SingleTabDragDropManager manager = null;

            if (e.Data.GetDataPresent(typeof(SingleTabDragDropManager)))
            {
                manager = (SingleTabDragDropManager)e.Data.GetData(typeof(SingleTabDragDropManager));
            }
            else if (e.Data.GetDataPresent(typeof(TabDefinitionModel)))
            {
                var model = (TabDefinitionModel)e.Data.GetData(typeof(TabDefinitionModel));
                // An already open collab tab matching the definition is selected; otherwise
                // OpenTab opens the definition.
                var tab = FindCollabTab(model, false);

                if (tab != null)
                {
                    SelectedTabViewModel = tab;
                    e.Handled = true;
                }
                else if (OpenTab(model))
                {
                    e.Handled = true;
                }
                return;
            }

            if (manager == null)
                return;

            // The manager decides whether this container may receive the tab, and the effect from
            // DropTab is written back to the event.
            if (manager.AllowDropCollabTab(this))
            {
                e.Effects = await manager.DropTab(this);
            }

            // Target state and the cursor override are reset whether or not the manager allowed
            // the drop.
            IsDropTarget = false;
            e.Handled = true;
            CursorHelper.OverrideCursor(null);
        }

        private bool CanExecuteNextTabCommand(string param)
        {
            // Requires at least one tab and no pending switch.
            return TabViewModels.Count > 0 && _executingNextTabCommand == false;
        }

        private void ExecuteNextTabCommand(string param)
        {
            _executingNextTabCommand = true;
            // The selected tab must agree to close before the selection moves; the callback
            // switches tabs only on success.
            _shutdownManager.RequestClose(SelectedTabViewModel, delegate (bool Success)
            {
                try
                {
                    if (Success)
                    {
                        if (SelectedTabViewModel == null)
                        {
                            // No tab is selected, so select the first tab
                            SelectedTabViewModel = TabViewModels.First();
                        }
                        else
                        {
                            // Go to the next tab in list, with wraparound support
                            int index = TabViewModels.IndexOf(SelectedTabViewModel);
                            int count = TabViewModels.Count;
                            // Wraps forward: with four tabs, index 3 goes to 0.
                            int next = (index + 1) % count;

                            if (string.Equals(PreviousTabParameter, param))
                            {
                                // Wraps backward: with four tabs, index 0 goes to 3 and index 2
                                // goes to 1.
                                next = index == 0 ? count - 1 : index - 1;
                            }

                            SelectedTabViewModel = TabViewModels[next];
                        }
                    }
                }
                finally
                {
                    // The guard is cleared even if changing the selection throws, so the command
                    // can run again.
                    _executingNextTabCommand = false;
                }
            }, true);
        }

        /// <summary>
        /// Allowed for a signed-in user who is not a local admin, or whenever multiple sites are
        /// configured; with no user, the null fallback leaves only the multiple-sites case.
        /// </summary>
        private bool CanExecuteSavePresetCommand() =>
            !(_securityManager.SerUser?.IsLocalAdmin ?? true)
            || _loginManager.ConfigurationModel.UseMultipleSites;

        private async void ExecuteSavePresetCommand()
        {
            // Saves the workspace's most recent tab, which may belong to another container.
            var tab = _workspaceManager.GetMostRecentTabViewModel();
            // DependencyOverride hands this tab to the resolved window view model as its
            // TabViewModelBase dependency.
            var saveWindowViewModel = _container.Resolve<SavePresetWindowViewModel>(
                new Unity.Resolution.DependencyOverride(typeof(TabViewModelBase), tab));
            bool hasCollabTabPermission = await _securityManager.Repository.HasCollabTabPermission();
            // The collab checkbox shows only with collab permission, for a standalone collab tab
            // whose mode is not a sequence mode.
            saveWindowViewModel.IsCollabTabCheckBoxVisible = hasCollabTabPermission &&
                                                             tab.TabDefinition.TabType == TabType.StandaloneCollabTab &&
                                                             !(tab.TabDefinition.TabMode is TabMode.SequenceTabModeModel);

            _globalWindowManager.ShowSavePresetWindow(saveWindowViewModel);
        }
    }
}
