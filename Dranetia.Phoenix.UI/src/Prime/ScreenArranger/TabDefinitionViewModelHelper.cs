using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Rectangle = System.Drawing.Rectangle;
using Settings = Dranetia.Phoenix.UI.Properties.Settings;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Turns list mouse events into tab launches: single click, double click, or a drag that opens
    /// the tab where it is dropped.
    /// </summary>
    public class TabDefinitionViewModelHelper
    {
        private readonly CommonViewModelBase _viewModel;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IDragDropManager _dragDropManager;
        private Cursor _customCursor;
        private DragDropWindow _newDropWindow;
        /// <summary>
        /// Starts as handled, so a button-up or double click before any press launches nothing.
        /// </summary>
        private MouseActionModel _currentMouseAction = new MouseActionModel(null, null) { Handled = true };
        public TabDefinitionViewModelHelper(CommonViewModelBase viewModel, IWorkspaceManager workspaceManager, IDragDropManager dragDropManager)
        {
            _viewModel = viewModel;
            _workspaceManager = workspaceManager;
            _dragDropManager = dragDropManager;

            TabListMouseMoveCommand = new RelayCommand<MouseEventArgs>(TabList_MouseMove);
            TabListPreviewMouseLeftButtonDownCommand = new RelayCommand<MouseEventArgs>(TabList_PreviewMouseLeftButtonDown);
            TabListGiveFeedbackCommand = new RelayCommand<GiveFeedbackEventArgs>(TabList_GiveFeedback);
            TabListQueryContinueDragCommand = new RelayCommand<QueryContinueDragEventArgs>(TabList_QueryContinueDragCommand);
            TabListPreviewMouseDblClkCommand = new RelayCommand<MouseEventArgs>(TabList_MouseDblClk);
            TabListPreviewMouseLeftButtonUpCommand = new RelayCommand<MouseEventArgs>(TabList_PreviewMouseLeftButtonUp);
            LaunchTabCommand = new RelayCommand<TabDefinitionModel>(ExecuteLaunchTabCommand);
        }

        #region Commands

        public RelayCommand<MouseEventArgs> TabListMouseMoveCommand { get; }
        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonDownCommand { get; }
        public RelayCommand<GiveFeedbackEventArgs> TabListGiveFeedbackCommand { get; }
        public RelayCommand<QueryContinueDragEventArgs> TabListQueryContinueDragCommand { get; }
        public RelayCommand<MouseEventArgs> TabListPreviewMouseDblClkCommand { get; }
        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonUpCommand { get; }
        public RelayCommand<TabDefinitionModel> LaunchTabCommand { get; }

        #endregion

        #region RelayCommand handlers

        /// <summary>
        /// Callback called while dragging from source tabList.
        /// Allows showing a custom cursor while dragging, as well as showing the drop target window
        /// when dragging outside of the application.
        /// </summary>
        /// <param name="e"></param>
        protected void TabList_GiveFeedback(GiveFeedbackEventArgs e)
        {
            // Both are set only during a drag started by this helper; feedback from any other drag
            // is left to the default.
            if (_customCursor == null || _newDropWindow == null)
            {
                return;
            }

            if ((e.Effects & DragDropEffects.Move) != 0)
            {
                CursorHelper.SetFeedbackCursor(e, _customCursor);
                if (_newDropWindow.IsActive)
                {
                    _newDropWindow.Hide();
                }
            }
            else if (e.Effects == DragDropEffects.None || e.Effects == DragDropEffects.Scroll)
            {
                // Dragging outside of the application.
                CursorHelper.SetFeedbackCursor(e, _customCursor);
                if (!_newDropWindow.IsActive)
                {
                    _newDropWindow.UpdateWindowLocation();
                    _newDropWindow.Show();
                }
            }
            else
            {
                CursorHelper.SetFeedbackCursor(e, null);
            }

            // Marked handled so the default cursor does not replace the custom one.
            e.Handled = true;
        }

        /// <summary>
        /// Mouse button pressed is considered a start for tab item selection and launch.
        /// Then tab_mousemove and tab_mouseLeftUp will decide if it should be launched as a drag
        /// or as an (un)single click action:
        /// fullscreen launch 1 tab is <see cref="TabList_MouseMove"/>.
        /// Regular launch by single click 1 tab is triggered by <see cref="TabList_PreviewMouseLeftButtonUp" />.  
        /// Regular launch by double click 1 tab is triggered by <see cref="TabList_MouseDblClk" />.  
        /// </summary>
        /// <param name="e"></param>
        protected void TabList_PreviewMouseLeftButtonDown(MouseEventArgs e)
        {
            // don't drag when button clicked
            UIElement source = e.OriginalSource as UIElement;
            // Presses on a button inside an item are left to the button and never start a drag or
            // launch.
            if (source.FindVisualParent<Button>() != null)
            {
                _currentMouseAction = new MouseActionModel(null, null) { Handled = true };
                return;
            }

            ListBoxItem listBoxItem = source.FindVisualParent<ListBoxItem>();

            // A press outside any item clears a leftover drag, its cursor and its drop window.
            if (listBoxItem == null && _currentMouseAction.DragObject != null)
            {
                //click-mouse position action when no drag has begun.
                _currentMouseAction.DragObject = null;
                _currentMouseAction.Handled = true;
                CursorHelper.OverrideCursor(null);

                if (_newDropWindow != null)
                {
                    _newDropWindow.Close();
                    _newDropWindow = null;
                }
            }

            bool flag = listBoxItem != null
                && DragHelper.IsValidOriginalSource(listBoxItem)
                && _dragDropManager.CurrentDragSource == null;

            if (flag)
            {
                _currentMouseAction = new MouseActionModel(listBoxItem, e)
                {
                    SingleClickLaunch = UXGHelper.GetSingleClickLaunch(listBoxItem)
                };
            }
            else if (listBoxItem == null)
            {
                _currentMouseAction = new MouseActionModel(null, null) { Handled = true };
            }
        }

        private void TabList_PreviewMouseLeftButtonUp(MouseEventArgs e)
        {
            // Single-click launch fires on button up only for items set to single click;
            // double-click items wait for TabList_MouseDblClk.
            if (!_currentMouseAction.Handled && _currentMouseAction.SingleClickLaunch)
            {
                HandleLaunchViaMouseClick(e);
            }
        }

        /// <summary>
        /// Initiates and handles the drag action, if any.
        /// </summary>
        /// <param name="e"></param>
        protected void TabList_MouseMove(MouseEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                // we only care about left-button drag drop
                return;
            }

            // Find container of the original source of the event
            UIElement source = e.OriginalSource as UIElement;
            // Uses the item pressed, not the one under the pointer, so a drag that leaves the item
            // still carries it.
            ListBoxItem listBoxItem = _currentMouseAction.ListBoxItem ?? source.FindVisualParent<ListBoxItem>();
            if (listBoxItem == null)
            {
                return;
            }

            if (_currentMouseAction.MousePosition.HasValue && DragHelper.IsValidOriginalSource(e.OriginalSource))
            {
                Point position = e.GetPosition(listBoxItem);

                // A drag starts only past the system minimum drag distance; shorter moves stay
                // clicks.
                if (Math.Abs(position.X - _currentMouseAction.MousePosition.Value.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(position.Y - _currentMouseAction.MousePosition.Value.Y) >= SystemParameters.MinimumVerticalDragDistance)
                {
                    TabDefinitionModel tabDefinition = listBoxItem.DataContext as TabDefinitionModel;
                    if (tabDefinition == null)
                    {
                        return;
                    }

                    SeDragObject dragObject = new SeDragObject(typeof(TabDefinitionModel), tabDefinition);

                    if (!dragObject.GetDataPresent(typeof(TabDefinitionModel)))
                    {
                        return;
                    }

                    var dropTargetHoverBrush = (Brush)System.Windows.Application.Current.FindResource("ExpandedListBackgroundHoverColorBrush");

                    // The cursor is created before the try so the outer finally can always dispose
                    // it.
                    _customCursor = CursorHelper.CreateCursor(listBoxItem, 5, 5, true, dropTargetHoverBrush);
                    try
                    {
                        // Size of the drop window, from the share of screen set in the
                        // DefaultTabAsPercentOfScreen setting.
                        Rectangle tabAsPercentOfScreen = _workspaceManager.GetPercentageOfScreenRectFromPoint(position, Settings.Default.DefaultTabAsPercentOfScreen);
                        _newDropWindow = new DragDropWindow(e.OriginalSource as FrameworkElement, tabAsPercentOfScreen.Width, tabAsPercentOfScreen.Height);

                        UIElement element = e.Source as UIElement;
                        // Lets drop targets prepare; the empty message in finally tells them the
                        // drag has ended.
                        Messenger.Default.Send(new NotifyDropTargetsMessage(element, dragObject));

                        _currentMouseAction.DragObject = dragObject;
                        try
                        {
                            // DoDragDrop blocks until the drag ends; the GiveFeedback and
                            // QueryContinueDrag handlers run while it waits.
                            DragDropEffects effect = DragDrop.DoDragDrop((DependencyObject)e.Source, dragObject,
                                DragDropEffects.Move | DragDropEffects.Copy);

                            // None with no cancel means the drop landed outside any target, so the
                            // tab opens in the drop window's rectangle.
                            if (_currentMouseAction.DragObject != null && !_currentMouseAction.DragObject.IsCancelled && effect == DragDropEffects.None)
                            {
                                // User dragged and dropped the tab definition into a workspace. 
                                // However, they didn't drop it onto an existing layout, but may 
                                // have dropped it in a blank area. 
                                Rect targetRect = _newDropWindow.GetPlacement();
                                _workspaceManager.OpenTab(tabDefinition, LaunchContentSourceTriggerType.DRAG_AND_DROP, null, true, targetRect);

                                Mouse.Capture(null);

                                Messenger.Default.Send(new ItemLaunchedMessage(tabDefinition, _viewModel));
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.DebugException(ex);
                        }
                        finally
                        {
                            e.Handled = true;
                            // Marks the action handled so the button-up after a drag does not also
                            // launch the tab.
                            _currentMouseAction.Handled = true;
                            _currentMouseAction.DragObject = null;
                            CursorHelper.OverrideCursor(null);

                            if (_newDropWindow != null)
                            {
                                _newDropWindow.Close();
                                _newDropWindow = null;
                            }

                            Messenger.Default.Send(new NotifyDropTargetsMessage());
                        }
                    }
                    finally
                    {
                        if (_customCursor != null)
                        {
                            _customCursor.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles query for if we should continue performing the drag operation.
        /// See VSTS #38462
        /// </summary>
        /// <param name="e"></param>
        protected void TabList_QueryContinueDragCommand(QueryContinueDragEventArgs e)
        {

            // A cleared drag object means the drag was ended elsewhere, so it is cancelled instead
            // of left running.
            if (e.EscapePressed || _currentMouseAction.DragObject==null)// this could happen if we drag over to the preview pane(e.g. pinned pane)
            {
                _currentMouseAction.DragObject = null;
                _currentMouseAction.Handled = true;
                e.Action = DragAction.Cancel;
                return;
            }

            if (_newDropWindow != null)
            {
                // While the left button is held the drop window follows the pointer; releasing it
                // drops, which DoDragDrop reports back as None.
                if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != 0)
                {
                    _newDropWindow.UpdateWindowLocation();
                    e.Action = DragAction.Continue;
                    e.Handled = true;
                    return;
                }

                Log.Debug("mouse up");
                e.Action = DragAction.Drop;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mouse button double clicked is considered a start for tab item launch as regular tab.
        /// </summary>
        /// <param name="e"></param>
        private void TabList_MouseDblClk(MouseEventArgs e)
        {
            // Double click launches only items not set to single-click launch, so a tab never
            // opens twice.
            if (!_currentMouseAction.Handled && !_currentMouseAction.SingleClickLaunch)
            {
                HandleLaunchViaMouseClick(e);
            }
        }
        #endregion
        
        #region launches tab as regular tab when double clicked or single clicked
        /// <summary>
        /// Handles the single and double click actions, determining if mouse was just clicked in same position or
        /// if it was moved during the (un)single and/or double click actions.
        /// </summary>
        private void HandleLaunchViaMouseClick(MouseEventArgs e)
        {
            // Skips launching once the action is handled or while a drag is in progress.
            if (_currentMouseAction.Handled || _currentMouseAction.DragObject != null) return;
              
            // ctrl + mouse will prevent active layout from unloading.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                Mouse.Capture(null);
                var listBoxItem = (e.OriginalSource as UIElement).FindVisualParent<ListBoxItem>();
                // Launches only when released over the same item that was pressed, so dragging off
                // an item cancels the click.
                if (listBoxItem != null && _currentMouseAction.ListBoxItem == listBoxItem)
                {
                    var tabDefinition =
                        listBoxItem.DataContext as TabDefinitionModel;
                    ExecuteLaunchTabCommand(tabDefinition);
                }
            }
        }

        /// <summary>
        /// Launches the item as regular tab.
        /// </summary>
        /// <param name="tabDefinition"></param>
        private void ExecuteLaunchTabCommand(TabDefinitionModel tabDefinition)
        {
            if (tabDefinition != null)
            {
                _workspaceManager.OpenTab(tabDefinition, LaunchContentSourceTriggerType.DROP_DOWN_LIST, null, false);
                Messenger.Default.Send(new ItemLaunchedMessage(tabDefinition, _viewModel));
            }

            // Set even for a null tab, so the same action cannot launch again.
            _currentMouseAction.Handled = true;
        }
        #endregion
    }
    
    /// <summary>
    /// Models mouse action for single and/or double click use cases.
    /// </summary>
    public class MouseActionModel
    {
        /// <summary>
        /// Captured in UTC when the action is created.
        /// </summary>
        public DateTime StartTime { get; } = DateTime.UtcNow;

        public MouseActionModel(ListBoxItem listBoxItem, MouseEventArgs e)
        {
            ListBoxItem = listBoxItem;
            if (e != null)
            {
                // Position is relative to the item, so it stays valid if the list scrolls; it is
                // null when no event was given.
                MousePosition = e.GetPosition(listBoxItem);
            }
        }

        /// <summary>
        /// To specify if mouse action was run & there is no need to do it more than
        /// once during the same MouseAction.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// The position on the ListBox where this mouse action was started.
        /// </summary>
        public Point? MousePosition { get; }

        /// <summary>
        /// The ListBoxItem associated with this item in a ListBox.
        /// </summary>
        public ListBoxItem ListBoxItem { get; }

        /// <summary>
        /// The DataObject of the item associated with drag-drop.
        /// </summary>
        public SeDragObject DragObject { get; internal set; }

        /// <summary>
        /// To specify if mouse action was started with a single click.
        /// </summary>
        public bool SingleClickLaunch { get; set; }

        public bool SameMousePosition(MouseEventArgs e)
        {
            if (MousePosition != null)
            {
                // Exact equality, so any movement at all counts as a different position.
                return MousePosition.Equals(e.GetPosition(ListBoxItem));
            }
            return false;
        }
    }
}
