/*
 * Moves a cell selection around a grid of cells inside the active tab, and across tab windows when
 * the selection reaches the grid's edge or a maximized cell is active. Grid indices run from 0 to
 * 119 on each axis. Each NavigateX call moves once, and with repeat it starts a DispatcherTimer
 * that keeps moving until NavigateStop. Inside a tab, the next cell is found by probing one grid
 * point just past the current cell's edge. Across windows, the candidates lying wholly on that
 * side are sorted by the distance between facing edge midpoints, and the first one not covered by
 * a higher-Z window receives the selection. Selecting a cell sets SelectedCell, whose setter looks
 * up the matching data source and updates the IsSelectedCell highlight flags, and then a
 * CellSelectedMessage is sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom.Messages;
using Pointer = System.Drawing.Point;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Tab.Navigation
{
    /// <summary>
    /// Holds the single current selection and at most one repeat timer; preference changes and
    /// logoff feed back into the same selection state.
    /// </summary>
    public class NavigationManager : SeManagerBase, INavigationManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Delay before the first repeated move; the tick handler then switches the timer to
        /// NAVIGATE_SPAN, so holding a direction moves at 0, 800, 1200, 1600 ms and so on.
        /// </summary>
        public static readonly TimeSpan INITIAL_NAVIGATE_SPAN = TimeSpan.FromMilliseconds(800);
        public static readonly TimeSpan NAVIGATE_SPAN = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// Highest valid grid index. Entering a window from the right side probes this column, and
        /// entering from below probes MAX_ROW, so the probe lands in the far-edge cell.
        /// </summary>
        private readonly uint MAX_COLUMN = 119;
        private readonly uint MAX_ROW = 119;

        /// <summary>
        /// Resolved only on first access through GlobalWindowManager and WorkspaceManager, not in
        /// the constructor.
        /// </summary>
        private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
        private readonly Lazy<IWorkspaceManager> _workspaceManagerProvider;
        private readonly Dranetia.Phoenix.Shared.Util.ISecurityManager _securityManager;


        /// <summary>
        /// The one active repeat timer, or null. Every Schedule method stops and replaces it, so
        /// two directions never repeat at once.
        /// </summary>
        private DispatcherTimer NavigationMoveTimer;
        private SelectedCellModel _selectedCell;
        private ISerDataSource _selectedCellSerDataSource;

        private IGlobalWindowManager GlobalWindowManager => _globalWindowManagerProvider.Value;
        private IWorkspaceManager WorkspaceManager => _workspaceManagerProvider.Value;


        /// <summary>
        /// The base receives the security manager and null; the manager also subscribes to
        /// preference changes for highlight handling.
        /// </summary>
        public NavigationManager(Lazy<IGlobalWindowManager> globalWindowManagerProvider, Lazy<IWorkspaceManager> workspaceManagerProvider, Dranetia.Phoenix.Shared.Util.ISecurityManager securityManager)
            : base(securityManager, null)
        {

            _globalWindowManagerProvider = globalWindowManagerProvider;
            _workspaceManagerProvider = workspaceManagerProvider;
            _securityManager = securityManager;

            Messenger.Register<UserPreferenceChangedMessage>(this, UserPreferenceChangedMessageReceived);
        }

        /// <summary>
        /// Stops any running repeat before clearing the selection, so no timer tick can reselect a
        /// cell after logoff.
        /// </summary>
        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);

            NavigateStop();
            // This runs UpdateSelectedCellSerDataSource only if SelectedCell actually changed. The
            // next line clears the data source even when the selection was already null.
            SelectedCell = null;
            SelectedCellSerDataSource = null;
        }

        /// <summary>
        /// Only the highlight and scroll preferences matter here, compared by exact ordinal name.
        /// </summary>
        private void UserPreferenceChangedMessageReceived(UserPreferenceChangedMessage msg)
        {
            if (string.Equals(msg.UserPreferenceName, nameof(IsHighlightSelectedCameraEnabled),
                StringComparison.Ordinal)
                || string.Equals(msg.UserPreferenceName, nameof(IsScrollToSelectedCameraEnabled),
                StringComparison.Ordinal))
            {
                // Forcing reapplies the highlight flag to the same data source instance after a
                // preference toggle; see UpdateSelectedCellSerDataSource.
                UpdateSelectedCellSerDataSource(true);
            }
        }

        /// <summary>
        /// Read fresh from the workspace manager on every access, so each move acts on whichever
        /// tab is active at that moment.
        /// </summary>
        public TabViewModelBase TabViewModel => WorkspaceManager.GetActiveTabViewModel();

        public SelectedCellModel SelectedCell
        {
            get => _selectedCell;
            private set
            {
                // Looking up the data source only when Set reports a change avoids repeating the
                // lookup for an unchanged selection.
                if (Set(ref _selectedCell, value))
                {
                    UpdateSelectedCellSerDataSource();
                }
            }
        }

        public ISerDataSource SelectedCellSerDataSource
        {
            get => _selectedCellSerDataSource;
            private set
            {
                // Captured before Set overwrites the field, so the previous data source's
                // highlight can be cleared afterwards.
                var oldSds = _selectedCellSerDataSource;

                if (Set(ref _selectedCellSerDataSource, value))
                {
                    // new data source Smart Widget UI highlight management            
                    if (_selectedCellSerDataSource != null)
                    {
                        // Any UIData that is not a DataSourceUIDataModel, including null, is
                        // replaced by a new model attached to the data source.
                        if (!(_selectedCellSerDataSource.UIData is DataSourceUIDataModel uiData))
                        {
                            uiData = new DataSourceUIDataModel();
                            _selectedCellSerDataSource.UIData = uiData;
                        }

                        // Only want to select SW data source if the user pref is enabled
                        if (IsHighlightSelectedCameraEnabled)
                        {
                            // With the preference off, the flag is left as it is rather than set
                            // to false.
                            uiData.IsSelectedCell = true;
                        }
                    }

                    // old data source Smart Widget UI highlight management
                    if (oldSds?.UIData is DataSourceUIDataModel oldUIData)
                    {
                        // Runs only when the data source changed, so clearing the old flag cannot
                        // undo the flag just set on the new one.
                        oldUIData.IsSelectedCell = false;
                    }
                }

            }
        }

        public bool IsHighlightSelectedCameraEnabled
        {
            get
            {
                // Missing preferences count as disabled.
                return WorkspaceManager.UserPreferences?.IsHighlightSelectedCameraEnabled ?? false;
            }
        }

        public bool IsScrollToSelectedCameraEnabled
        {
            get
            {
                var prefs = WorkspaceManager.UserPreferences;
                // Stays false when no preferences are loaded.
                bool res = false;
                if (prefs != null)
                {
                    // if scroll pref is enabled highlight must be as well. this is
                    // because the scroll pref effectively overrides the highlight pref
                    res = prefs.IsHighlightSelectedCameraEnabled && prefs.IsScrollToSelectedCameraEnabled;
                }

                return res;
            }
        }

        /// <summary>
        /// The timer is created disabled at Input priority and started explicitly. Its first tick
        /// comes after INITIAL_NAVIGATE_SPAN, and each tick shortens the interval before moving.
        /// </summary>
        private void ScheduleMoveLeftTick()
        {
            NavigateStop();
            NavigationMoveTimer = new DispatcherTimer(DispatcherPriority.Input);
            NavigationMoveTimer.Interval = INITIAL_NAVIGATE_SPAN;
            NavigationMoveTimer.IsEnabled = false;
            NavigationMoveTimer.Tick += delegate
            {
                NavigationMoveTimer.Interval = NAVIGATE_SPAN;
                MoveLeft();
            };
            NavigationMoveTimer.Start();
        }

        /// <summary>
        /// Same repeat pattern as the left variant, driving MoveRight.
        /// </summary>
        private void ScheduleMoveRightTick()
        {
            NavigateStop();
            NavigationMoveTimer = new DispatcherTimer(DispatcherPriority.Input);
            NavigationMoveTimer.Interval = INITIAL_NAVIGATE_SPAN;
            NavigationMoveTimer.IsEnabled = false;
            NavigationMoveTimer.Tick += delegate
            {
                NavigationMoveTimer.Interval = NAVIGATE_SPAN;
                MoveRight();
            };
            NavigationMoveTimer.Start();
        }

        /// <summary>
        /// Same repeat pattern, driving MoveUp.
        /// </summary>
        private void ScheduleMoveUpTick()
        {
            NavigateStop();
            NavigationMoveTimer = new DispatcherTimer(DispatcherPriority.Input);
            NavigationMoveTimer.Interval = INITIAL_NAVIGATE_SPAN;
            NavigationMoveTimer.IsEnabled = false;
            NavigationMoveTimer.Tick += delegate
            {
                NavigationMoveTimer.Interval = NAVIGATE_SPAN;
                MoveUp();
            };
            NavigationMoveTimer.Start();
        }

        /// <summary>
        /// Same repeat pattern, driving MoveDown.
        /// </summary>
        private void ScheduleMoveDownTick()
        {
            NavigateStop();
            NavigationMoveTimer = new DispatcherTimer(DispatcherPriority.Input);
            NavigationMoveTimer.Interval = INITIAL_NAVIGATE_SPAN;
            NavigationMoveTimer.IsEnabled = false;
            NavigationMoveTimer.Tick += delegate
            {
                NavigationMoveTimer.Interval = NAVIGATE_SPAN;
                MoveDown();
            };
            NavigationMoveTimer.Start();
        }

        /// <summary>
        /// Safe to call repeatedly. Setting the field to null lets the next Schedule call build a
        /// fresh timer.
        /// </summary>
        public void NavigateStop()
        {
            if (NavigationMoveTimer != null)
            {
                NavigationMoveTimer.Stop();
                NavigationMoveTimer = null;
            }
        }

        /// <summary>
        /// The first move happens at once; with repeat, later moves come from the timer until
        /// NavigateStop.
        /// </summary>
        public void NavigateLeft(bool repeat = false)
        {
            MoveLeft();
            if (repeat)
            {
                ScheduleMoveLeftTick();
            }
        }

        private ICellInfo FindSelectedCell(TabViewModelBase activeTabViewModel)
        {
            // Returns null when there is no active tab, which makes every Move method do nothing.
            return activeTabViewModel?.Capabilities.Navigation.FindSelectedCell();
        }

        /// <summary>
        /// Example: a cell at column 4, row 2, height 4 gives target row 2+4/2=4, so the probe is
        /// (3,4). If no cell covers that point, the selection stays put.
        /// </summary>
        private void MoveLeft()
        {
            var activeTabViewModel = TabViewModel;
            var current = FindSelectedCell(activeTabViewModel);
            if (current != null)
            {
                // Column 0 has nothing to its left, and a maximized cell hides its neighbours, so
                // both cases jump to another window instead.
                if (current.Column != 0u && !current.IsMaximizedCellActivated)
                {
                    uint targetColumn = current.Column - 1;
                    uint targetRow = DetermineTargetRow(current.Row, current.Height);
                    var next = FindCellOccupyingColumnAndRow(targetColumn, targetRow, activeTabViewModel);
                    if (next != null)
                    {
                        SelectCell(next.CellDefinition.Index, activeTabViewModel);
                    }
                }
                else
                {
                    // A tab with no parent window cannot hand off to another window.
                    var parentWindow = GlobalWindowManager.GetParentWindowOrNull(activeTabViewModel);
                    if (parentWindow == null)
                    {
                        return;
                    }
                    // Keeps only non-minimized tab windows whose right edge is at or left of this
                    // window's left edge. The current window has positive width, so it fails this
                    // test.
                    double startingX = parentWindow.GetWindowLeftAdjusted();
                    var startingPoint = parentWindow.LeftSideCenterPoint();
                    var nextWindows = GlobalWindowManager.GetOpenedWindows<TabWindow>()
                        .Where((Window w) =>
                        {
                            double totalWidthOfCurrentWindow = w.GetWindowLeftAdjusted() + w.GetWindowWidthAdjusted();
                            return totalWidthOfCurrentWindow <= startingX && w.WindowState != WindowState.Minimized;
                        })
                        .OrderBy(w => startingPoint.SquaredDistanceTo(w.RightSideCenterPoint()))
                        .ToList();
                    // Candidates are nearest first, so this picks the closest window that no later
                    // candidate with a higher Z index covers.
                    Window nextWindow = findFirstNonOverlappedWindowOrNull(nextWindows, GlobalWindowManager);
                    if (nextWindow != null && nextWindow is TabWindow)
                    {
                        uint targetRow = DetermineTargetRow(current.Row, current.Height);
                        // Entering from the right side targets the last column, on the same row
                        // the probe used.
                        FindAndSetNextCell((TabWindow)nextWindow, MAX_COLUMN, targetRow, NavigationDirection.Left);
                    }
                }
            }
        }

        public void SelectCell(uint cellIndex, TabViewModelBase tabViewModel, bool focusCell = false)
        {
            // The uint index is cast to int for TabCell.
            SelectTabCell(new TabCell(tabViewModel, (int)cellIndex), focusCell);
        }

        public void SelectTabCell(ITabCell cell, bool focusCell = false)
        {
            // The setter refreshes SelectedCellSerDataSource first, so the message below carries
            // the data source for the new cell.
            SelectedCell = new SelectedCellModel(cell);
            Messenger.Send(new CellSelectedMessage(focusCell, SelectedCell, SelectedCellSerDataSource));           
        }

        public void NavigateRight(bool repeat = false)
        {
            // Moves immediately, then optionally starts the repeat timer.
            MoveRight();
            if (repeat)
            {
                ScheduleMoveRightTick();
            }
        }

        private void MoveRight()
        {
            var activeTabViewModel = TabViewModel;
            var current = FindSelectedCell(activeTabViewModel);
            if (current != null)
            {
                // This is the first column past the cell's right edge. For example, a cell at
                // column 100 with width 20 gives 120, which exceeds MAX_COLUMN, so the selection
                // leaves the window.
                uint targetColumn = current.Column + current.Width;
                if (targetColumn <= MAX_COLUMN && !current.IsMaximizedCellActivated)
                {
                    uint targetRow = DetermineTargetRow(current.Row, current.Height);
                    var next = FindCellOccupyingColumnAndRow(targetColumn, targetRow, activeTabViewModel);
                    if (next != null)
                    {
                        SelectCell(next.CellDefinition.Index, activeTabViewModel);
                    }
                }
                else
                {
                    var parentWindow = GlobalWindowManager.GetParentWindowOrNull(activeTabViewModel);
                    if (parentWindow == null)
                    {
                        return;
                    }
                    // This is this window's right edge; only windows whose left edge is at or
                    // beyond it are candidates.
                    double startingX = parentWindow.GetWindowLeftAdjusted() + parentWindow.GetWindowWidthAdjusted();
                    var startingPoint = parentWindow.RightSideCenterPoint();
                    var nextWindows = GlobalWindowManager.GetOpenedWindows<TabWindow>()
                        .Where((Window w) =>
                        {
                            return w.GetWindowLeftAdjusted() >= startingX && w.WindowState != WindowState.Minimized;
                        })
                        .OrderBy(w => startingPoint.SquaredDistanceTo(w.LeftSideCenterPoint()))
                        .ToList();
                    Window nextWindow = findFirstNonOverlappedWindowOrNull(nextWindows, GlobalWindowManager);
                    if (nextWindow != null && nextWindow is TabWindow)
                    {
                        uint targetRow = DetermineTargetRow(current.Row, current.Height);
                        // Entering from the left side targets column 0.
                        FindAndSetNextCell((TabWindow)nextWindow, 0u, targetRow, NavigationDirection.Right);
                    }
                }
            }
        }

        public void NavigateUp(bool repeat = false)
        {
            // Moves immediately, then optionally starts the repeat timer.
            MoveUp();
            if (repeat)
            {
                ScheduleMoveUpTick();
            }
        }

        /// <summary>
        /// Probes the row just above the cell at the cell's column midpoint. Row 0, or a maximized
        /// cell, switches to the window above.
        /// </summary>
        private void MoveUp()
        {
            TabViewModelBase activeTabViewModel = TabViewModel;
            ICellInfo current = FindSelectedCell(activeTabViewModel);
            if (current != null)
            {
                if (current.Row != 0u && !current.IsMaximizedCellActivated)
                {
                    uint targetColumn = DetermineTargetColumn(current.Column, current.Width);
                    uint targetRow = current.Row - 1;
                    var next = FindCellOccupyingColumnAndRow(targetColumn, targetRow, activeTabViewModel);
                    if (next != null)
                    {
                        SelectCell(next.CellDefinition.Index, activeTabViewModel);
                    }
                }
                else
                {
                    var parentWindow = GlobalWindowManager.GetParentWindowOrNull(activeTabViewModel);
                    if (parentWindow == null)
                    {
                        return;
                    }
                    // Candidates must have their bottom edge at or above this window's top edge.
                    // They are ordered by the distance from this window's top midpoint to their
                    // bottom midpoint.
                    double topY = parentWindow.GetWindowTopAdjusted();
                    var startingPoint = parentWindow.TopSideCenterPoint();
                    var nextWindows = GlobalWindowManager.GetOpenedWindows<TabWindow>()
                        .Where((Window w) =>
                        {
                            return w.GetWindowTopAdjusted() + w.GetWindowHeightAdjusted() <= topY && w.WindowState != WindowState.Minimized;
                        })
                        .OrderBy(w => startingPoint.SquaredDistanceTo(w.BottomSideCenterPoint()))
                        .ToList();
                    Window nextWindow = findFirstNonOverlappedWindowOrNull(nextWindows, GlobalWindowManager);
                    if (nextWindow != null && nextWindow is TabWindow)
                    {
                        uint targetColumn = DetermineTargetColumn(current.Column, current.Width);
                        // Entering from below targets the last row.
                        FindAndSetNextCell((TabWindow)nextWindow, targetColumn, MAX_ROW, NavigationDirection.Up);
                    }
                }
            }
        }

        public void NavigateDown(bool repeat = false)
        {
            // Moves immediately, then optionally starts the repeat timer.
            MoveDown();
            if (repeat)
            {
                ScheduleMoveDownTick();
            }
        }

        private void MoveDown()
        {
            var activeTabViewModel = TabViewModel;
            ICellInfo current = FindSelectedCell(activeTabViewModel);
            if (current != null)
            {
                // This is the first row below the cell. For example, row 60 with height 60 gives
                // 120, which exceeds MAX_ROW, so the selection changes window.
                uint targetRow = current.Row + current.Height;
                if (targetRow <= MAX_ROW && !current.IsMaximizedCellActivated)
                {
                    uint targetColumn = DetermineTargetColumn(current.Column, current.Width);
                    var next = FindCellOccupyingColumnAndRow(targetColumn, targetRow, activeTabViewModel);
                    if (next != null)
                    {
                        SelectCell(next.CellDefinition.Index, activeTabViewModel);
                    }
                }
                else
                {
                    Window parentWindow = GlobalWindowManager.GetParentWindowOrNull(activeTabViewModel);
                    if (parentWindow == null)
                    {
                        return;
                    }
                    // Here topY holds this window's bottom edge; candidate windows must start at
                    // or below it.
                    double topY = parentWindow.GetWindowTopAdjusted() + parentWindow.GetWindowHeightAdjusted();
                    var startingPoint = parentWindow.BottomSideCenterPoint();
                    var nextWindows = GlobalWindowManager.GetOpenedWindows<TabWindow>()
                        .Where((Window w) =>
                        {
                            return w.GetWindowTopAdjusted() >= topY && w.WindowState != WindowState.Minimized;
                        })
                        .OrderBy((Window w) => { return startingPoint.SquaredDistanceTo(w.TopSideCenterPoint()); })
                        .ToList();
                    Window nextWindow = findFirstNonOverlappedWindowOrNull(nextWindows, GlobalWindowManager);
                    if (nextWindow != null && nextWindow is TabWindow)
                    {
                        uint targetColumn = DetermineTargetColumn(current.Column, current.Width);
                        // Entering from above targets row 0.
                        FindAndSetNextCell((TabWindow)nextWindow, targetColumn, 0u, NavigationDirection.Down);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null cell flagged as maximized, or null when the tab has none or
        /// does not support cells.
        /// </summary>
        private CellViewModelBase GetMaximizedCellViewModel(TabViewModelBase tabViewModel)
        {
            CellViewModelBase maximizedCell = null;

            if (tabViewModel.Capabilities.Cells.IsSupported)
            {
                maximizedCell = tabViewModel.Capabilities.Cells.CellViewModels.FirstOrDefault(v => v != null && v.IsMaximizedCellActivated);
            }
            return maximizedCell;
        }

        /// <summary>
        /// Uses the first tab container in the window's visual tree and its selected tab. A
        /// maximized cell there wins over the probe. If no cell covers (column, row), the tab is
        /// asked to choose a cell itself when it supports navigation; otherwise nothing is
        /// selected.
        /// </summary>
        private void FindAndSetNextCell(TabWindow nextWindow, uint column, uint row, NavigationDirection navigationDirection)
        {
            var nextTabContainer = nextWindow.FindVisualChildren<TabContainerViewBase>().FirstOrDefault();
            if (nextTabContainer != null)
            {
                var nextTabViewModel = (nextTabContainer.DataContext as TabContainerViewModelBase)?.SelectedTabViewModel;
                if (nextTabViewModel != null)
                {
                    //Check for a maximized cell and select instead of selecting what's in the next column/row unnecessarily.
                    var maximizedCell = GetMaximizedCellViewModel(nextTabViewModel);
                    if (maximizedCell != null)
                    {
                        SelectCell(maximizedCell.CellDefinition.Index, nextTabViewModel);
                        return;
                    }

                    var nextViewModel = FindCellOccupyingColumnAndRow(column, row, nextTabViewModel);
                    if (nextViewModel != null)
                    {
                        SelectCell(nextViewModel.CellDefinition.Index, nextTabViewModel);
                    }
                    else if (nextTabViewModel.Capabilities.Navigation.IsSupported)
                    {
                        // The direction lets the tab decide which cell suits an entry from that
                        // side.
                        nextTabViewModel.Capabilities.Navigation.RequestSelectCell(column, row, navigationDirection);
                    }
                }
            }
        }

        /// <summary>
        /// Aims at the middle of the cell's span so that movement between cells of different widths
        /// stays centered. Integer division gives column 4, width 6 → 7, and width 5 → 6. Column 0
        /// stays 0.
        /// </summary>
        private uint DetermineTargetColumn(uint currentColumn, uint cellWidth)
        {
            uint targetColumn = currentColumn == 0 ? currentColumn : currentColumn + (cellWidth / 2);
            // For a cell ending on the last column, e.g. column 100 and width 20 (100+20=120), the
            // target becomes 119 instead of 110.
            if (currentColumn != 0 && currentColumn + cellWidth == MAX_COLUMN + 1)
            {
                //We are at the maximum column value already, no room to add/subtract half the width of this cell therefore 
                //use the max column value so we can properly change windows.                
                targetColumn = MAX_COLUMN;
            }
            return targetColumn;
        }

        /// <summary>
        /// The row version of DetermineTargetColumn. For example, row 2 with height 4 gives 4, row
        /// 0 stays 0, and row 60 with height 60 gives 119.
        /// </summary>
        private uint DetermineTargetRow(uint currentRow, uint cellHeight)
        {
            uint targetRow = currentRow == 0 ? currentRow : currentRow + (cellHeight / 2);
            if (currentRow != 0 && currentRow + cellHeight == MAX_ROW + 1)
            {
                //We are at the maximum row value already, no room to add/subtract half the height of this cell therefore 
                //use the row max value so we can properly change windows.                
                targetRow = MAX_ROW;
            }
            return targetRow;
        }

        /// <summary>
        /// Walks the list in the caller's distance order and rejects a window only when a later
        /// window in the list intersects it with a higher Z index. Earlier windows and windows
        /// outside the list are not checked. The last candidate has nothing after it to compare
        /// against, so any non-empty list returns a window, and an empty list returns null.
        /// </summary>
        private Window findFirstNonOverlappedWindowOrNull(IList<Window> windows, IGlobalWindowManager globalWindowManager)
        {
            // Shrinking each rectangle by 1 stops windows that merely share an edge from counting
            // as intersecting, since Rect.IntersectsWith treats touching edges as intersecting.
            double overlapFudgeFactor = 1;
            for (int i = 0; i < windows.Count; i++)
            {
                var overlaps = false;
                var w1 = windows[i];
                var r1 = new Rect(
                    w1.GetWindowLeftAdjusted(),
                    w1.GetWindowTopAdjusted(),
                    w1.GetWindowWidthAdjusted() - overlapFudgeFactor,
                    w1.GetWindowHeightAdjusted() - overlapFudgeFactor
                    );
                int w1Zindex = globalWindowManager.GetZIndex(w1);
                for (int j = i + 1; j < windows.Count; j++)
                {
                    var w2 = windows[j];
                    var r2 = new Rect(
                        w2.GetWindowLeftAdjusted(),
                        w2.GetWindowTopAdjusted(),
                        w2.GetWindowWidthAdjusted() - overlapFudgeFactor,
                        w2.GetWindowHeightAdjusted() - overlapFudgeFactor
                        );
                    if (r1.IntersectsWith(r2) && globalWindowManager.GetZIndex(w2) > w1Zindex)
                    {
                        overlaps = true;
                        break;
                    }
                }
                if (!overlaps)
                {
                    return w1;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses half-open spans, so a cell at column 3 with width 2 covers columns 3 and 4 but not
        /// 5. Returns the first covering cell in collection order, or null if no cell covers the
        /// point or the tab does not support cells.
        /// </summary>
        public CellViewModelBase FindCellOccupyingColumnAndRow(uint column, uint row, TabViewModelBase targetTabViewModel)
        {
            if (targetTabViewModel.Capabilities.Cells.IsSupported)
            {
                foreach (CellViewModelBase cell in targetTabViewModel.Capabilities.Cells.CellViewModels)
                {
                    if (column >= cell.CellDefinition.Column && column < cell.CellDefinition.Column + cell.CellDefinition.Width
                     && row >= cell.CellDefinition.Row && row < cell.CellDefinition.Row + cell.CellDefinition.Height)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes when the changed view model is the selected one, or when the stored data
        /// source no longer matches the selected cell's. The explicit property notification is
        /// needed because the SelectedCell reference itself has not changed, so its setter would
        /// not raise it.
        /// </summary>
        public void OnCellViewModelChanged(VideoCellViewModelBase viewModel)
        {
            if (SelectedCell?.CellViewModel == viewModel
                || SelectedCellSerDataSource != SelectedCell?.SerDataSource)
            {
                SelectedCell?.OnCellViewModelChanged();
                RaisePropertyChanged(() => SelectedCell);

                UpdateSelectedCellSerDataSource();
            }
        }

        /// <summary>
        /// Finds the first repository data source whose ID equals the selected cell's DataSourceID.
        /// With no selection or no ID, the result is null.
        /// </summary>
        public void UpdateSelectedCellSerDataSource(bool forcePropertyChange = false)
        {           
            ISerDataSource sds = null;

            // get sds based on the current data source id
            string newDataSourceId = SelectedCell?.CellViewModel?.CellInfo?.DataSourceID;
            if (newDataSourceId.HasValue())
            {
                // string.Equals without a comparison argument is an ordinal, case-sensitive match.
                sds = _securityManager.Repository.DataSources.Resources.FirstOrDefault(ds => ds != null && string.Equals(ds.ID, newDataSourceId));
            }

            // the incoming sds is the same instance as the old: clear it
            // in preparation of reapply. this makes the redux selected cell
            // see the changes
            if(forcePropertyChange)
            {
                // Clearing first makes the following reassignment pass Set's change check even for
                // the same instance. When the preference was switched off, this clears the old
                // flag and leaves it off; when it was switched on, the flag is set true.
                SelectedCellSerDataSource = null;
            }

            //When there is not a selected cell we don't set the sds
            //this keeps the smart widget up from purging missing data sources
            //and showing a spinner on them.
            SelectedCellSerDataSource = sds;
        }
    }
}
