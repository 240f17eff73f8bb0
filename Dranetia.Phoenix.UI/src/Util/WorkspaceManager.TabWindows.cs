using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Process = System.Diagnostics.Process;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using WindowState = System.Windows.WindowState;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        /// <summary>
        /// Converts the active workspace into a shared display layout with one window on each screen.
        ///  - Windows that match the bounds of a screen are maximized on that screen.
        ///  - Remaining windows are matched to the nearest remaining screen by distance and maximized on it.
        ///  - A default window is created on every screen that is left without a window.
        ///  - Windows that are left without a screen are removed from the workspace.
        /// </summary>
        private void PreprocessWorkspaceForSharedDisplayMode()
        {
            // STEP 1: Set up the matching of all existing ser windows to the screens
            FuzzyMatchHelper<ISerWindow, Screen> fuzzyMatcher = new FuzzyMatchHelper<ISerWindow, Screen>(
                    ActiveWorkspace.Windows, Screen.AllScreens
                );

            // STEP 2: Process all perfect matches.
            fuzzyMatcher.Match((w, s) => w.MatchesBounds(s), (w, s) => w.MaximizeOn(s.Bounds));

            // STEP 3: Process all ser windows who are not perfect matches by their distance to a screen
            fuzzyMatcher.FuzzyMatch((w, s) => w.DistanceTo(s), (w, s) => w.MaximizeOn(s.Bounds), Double.MaxValue);

            // STEP 4: Create a default window on each screen that has no window
            fuzzyMatcher.UnmatchedSideB.ForEach(screen => {
                // Runs once per screen that the earlier steps left without a window; the log names
                // the monitor so an added window can be traced back to this step.
                Log.Info($"Creating default window on monitor {screen.DeviceName} {screen.Bounds} excluded from workspace {ActiveWorkspace.Name}");
                // The new window takes the screen's full bounds and is flagged maximized, so it
                // fills that screen like the windows matched in steps 2 and 3.
                ISerWindow window = this.CreateNewSerWindow(screen.Bounds.ToRect(), true);
                window.Tabs.Add(this.CreateTab(_layoutManager.FourUpLayout));
                ActiveWorkspace.Windows.Add(window);
            });

            // remove unused ser windows
            fuzzyMatcher.UnmatchedSideA.ForEach(window => {
                // Only windows that got no screen in steps 2 and 3 reach this point, so after this
                // the workspace holds exactly one window per screen.
                ActiveWorkspace.Windows.Remove(window);
            });
        }

        /// <summary>
        /// Custom load logic for the prime. The prime will either be docked to a another window, on it's own or minimized
        /// </summary>
        /// <param name="tabWindowWithPrime">The tab window that prime is connected to. It can be null</param>
        /// <param name="tabWindowWithPrimeWindowState">The window state of the tabWindow when we closed it.</param>
        void LoadPrimeWindow(TabWindow tabWindowWithPrime, Dranetia.Serenity.Resources.Custom.WindowState tabWindowWithPrimeWindowState)
        {
            // A null tab window means prime has no host, so it is undocked and shown in a window
            // of its own.
            if (tabWindowWithPrime == null)
            {
                PrimeWindow primeWindow = PrimeDockManager.UndockPrimeToStandaloneWindow();
                WindowContext primeContext = this.CreateWindowContextByISerWindow(ActiveWorkspace.PrimeWindow);

                // The saved width overrides the width taken from the workspace; the move is
                // skipped if either size is not positive, so a zero or negative size is never
                // applied.
                primeContext.Width = Settings.Default.PrimeWindowWidth;

                if (primeContext.Height > 0 && primeContext.Width > 0)
                {
                    _globalWindowManager.MoveAndResizeWindow(primeWindow, primeContext, false);
                }

                primeWindow.Activate();
            }
            else
            {
                PrimeDockManager.DockPrimeInTabWindow(tabWindowWithPrime, PrimeDockPosition.Bottom, false);
                tabWindowWithPrime.ShowActivated = true;

                // Dock to targeted window and reset expand/minimized value
                if (tabWindowWithPrimeWindowState == Dranetia.Serenity.Resources.Custom.WindowState.Maximized)
                {
                    // A window saved as maximized is set to minimized first; RestoreWindowState
                    // then shows it maximized, the same minimized-then-maximized order that
                    // CreateDefaultWindow relies on.
                    tabWindowWithPrime.WindowState = System.Windows.WindowState.Minimized;
                }

                RestoreWindowState(tabWindowWithPrime, tabWindowWithPrimeWindowState.ToSystemWindowState());
            }
        }
        private void UpdateWorkspaceCollabTabs(ISerWorkspace serWorkspace)
        {
            foreach (ISerWindow window in serWorkspace.Windows)
            {
                for (int i = 0; i < window.Tabs.Count; i++)
                {
                    ISerTab workspaceVersionOfTab = window.Tabs[i];
                    // Only Follow tabs are touched; tabs with any other collaboration option are
                    // left as the workspace has them.
                    if (workspaceVersionOfTab.CollaborationOption == CollaborationOption.Follow)
                    {
                        // If we encounter a follow tab, look for a matching local tab (by savedID)
                        ISerTab localTab = OriginalTabs.FirstOrDefault(tab => tab.SavedID == workspaceVersionOfTab.SavedID);

                        // No match is found in the workspace (means it was closed)
                        if (localTab == null)
                        {
                            // The local tab is gone, so the tab stops following and keeps the
                            // workspace's own content.
                            workspaceVersionOfTab.CollaborationOption = CollaborationOption.None;
                        }
                        else
                        {
                            // Match is found, so override the tab in the workspace with the local one.
                            Guid currentID = window.Tabs[i].Id;
                            // The local tab is cloned so the workspace does not share the local
                            // instance; the workspace tab's Id is put back so the workspace keeps
                            // its own Id for that slot.
                            window.Tabs[i] = (ISerTab)localTab.Clone();
                            window.Tabs[i].Id = currentID;
                        }
                    }
                }
            }
        }

        public void CreateDefaultWindow(IPrimeDockManager primeDockManager, bool isPrime, Rectangle screenBounds)
        {
            ISerTab tab = CreateTab(_layoutManager.FourUpLayout);

            TabWindow window = NewTabWindow(tab, screenBounds.ToRect(), false/*maximized*/);

            // The window is first made at the default share of the screen; this is its
            // normal-state size, kept when it is later restored down from maximized.
            Rectangle rect = DragHelper.GetPercentageOfRect(screenBounds, Settings.Default.DefaultTabAsPercentOfScreen);
            CommonGlobalWindowManager.MoveAndResizeWindow(window, rect.Left, rect.Top, rect.Width, rect.Height);

            // Prime is never docked in shared display mode, even for the prime window.
            if (isPrime && !_globalWindowManager.IsSharedDisplayMode)
            {
                // Display prime within this tab window
                primeDockManager.DockPrimeInTabWindow(window, PrimeDockPosition.Bottom);
            }

            window.ShowActivated = true;

            // Must come before RestoreWindowState; going from minimized to maximized is what makes
            // the new window show as truly maximized.
            window.WindowState = WindowState.Minimized;

            // We need to do this because when we show a newly created window, the platform does not recognize
            // the window as being maximized if the desired state is maximized.
            // From experimentation, this weird behavior happens when the window state is set to minimized
            // and then quickly switched to maximized.
            RestoreWindowState(window, WindowState.Maximized);
        }

        /// <summary>
        /// Sets the current window state of the tab window
        /// </summary>
        public void RestoreWindowState(TabWindow tabWindow, WindowState windowState)
        {
            // Show the tab window according to the last time it's window status was saved
            if (windowState == WindowState.Maximized)
            {
                // The window is shown in Normal state and the maximize is left to ShowMaximized,
                // so the normal bounds set by SetNormalPosition are kept for a later restore.
                tabWindow.WindowState = WindowState.Normal;
                tabWindow.ShowMaximized = true;
                tabWindow.ShowMinimized = false;
                tabWindow.Show();
                SetNormalPosition(tabWindow);
                // Runs at render priority, after the window has been laid out, so
                // HasMaximizeFailed sees the real result of the show.
                DispatcherWrapper.InvokeAsync(() =>
                {
                    if (tabWindow.HasMaximizeFailed())
                    {
                        // If the window restore is having trouble, use this trick below to show it on the top
                        // region of the screen.
                        SystemCommands.MinimizeWindow(tabWindow);
                        SystemCommands.MaximizeWindow(tabWindow);
                    }
                }, tabWindow.Dispatcher, DispatcherPriority.Render);
            }
            else if (windowState == WindowState.Minimized)
            {
                // As with maximized, the window is shown in Normal state and minimized through
                // ShowMinimized, so its normal bounds stay valid.
                tabWindow.WindowState = WindowState.Normal;
                tabWindow.ShowMaximized = false;
                tabWindow.ShowMinimized = true;
                tabWindow.Show();
                SetNormalPosition(tabWindow);
            }
            else
            {
                // Normal, or any other state, is applied as is, and the window's current position
                // is left alone.
                tabWindow.WindowState = windowState;
                tabWindow.ShowMaximized = false;
                tabWindow.ShowMinimized = false;
                tabWindow.Show();
            }
        }

        private void SetNormalPosition(TabWindow window)
        {
            // Places the window's normal bounds at the default size on the screen
            // that holds the center of the window.
            var currentPoint = new System.Drawing.Point((int) (window.Left+ window.ActualWidth / 2), (int)(window.Top + window.ActualHeight / 2));
            // The screen is chosen from the window's center point, so a window that straddles two
            // monitors is placed on the one that holds most of its middle.
            var newPosition = GetPercentageOfScreenRectFromDrawingPoint(currentPoint, Settings.Default.DefaultTabAsPercentOfScreen);
            Log.DebugFormat2("Current: {0}, Target: {1}", window, newPosition);
            window.Left = newPosition.Left;
            window.Top = newPosition.Top;
            // Width and height are written from the computed rectangle, so the window takes the
            // default share of that screen whatever its size was.
            window.Width = window.Width = newPosition.Width;
            window.Height = window.Height = newPosition.Height;
        }

        public System.Drawing.Rectangle GetPercentageOfScreenRectFromPoint(System.Windows.Point position, double percent)
        {
            // Convert the position from system doubles into a drawing pt with integers.
            System.Drawing.Point point = new System.Drawing.Point();
            // The casts drop the fraction, so 10.9 becomes 10; the one-pixel difference does not
            // change which screen is found.
            point.X = (int)position.X;
            point.Y = (int)position.Y;

            return GetPercentageOfScreenRectFromDrawingPoint(point, percent);
        }

        public System.Drawing.Rectangle GetPercentageOfScreenRectFromDrawingPoint(System.Drawing.Point pt, double percent)
        {
            Screen screen = Screen.FromPoint(pt);

            //Fix for defect 71544 and 71456. This means that the screen this point is on no longer exists.
            //Recover by continuing with the pt 10,10 if this initial pt is way off screen.
            if (screen == null)
            {
                // Falls back to the point 10,10 when no screen holds the given point.
                pt.X = 10;
                pt.Y = 10;
                screen = Screen.FromPoint(pt);
                
                //This shouldn't happen because we're hardcoding to 10,10 and hoping that there is something visible here
                if (screen == null )
                {
                    //in this case we do not have an easy way to recover.
                    return new System.Drawing.Rectangle(20, 20, 620, 520);
                }
            }
            
            System.Drawing.Rectangle windowBounds = DragHelper.GetPercentageOfRect(screen.Bounds, percent);

            return windowBounds;
        }


        public async Task LoadWorkspace(ISerWorkspace serWorkspace)
        {
            await this.LoadWorkspace(serWorkspace, false, false);
        }

        public ISerTab CreateTab(ISerCellGridDefinition layout)
        {
            //Create a blank tab then fill it in with cells
            ISerTab newTab = _serClientDataObject.NewTab(layout);

            foreach (ISerCellDefinition cell in layout.Cells)
            {
                // One blank cell is added per cell definition in the layout, so the tab's Cells
                // always line up one to one with the layout, for example four for the four-up
                // layout.
                newTab.Cells.Add(CreateCell());
            }

            return newTab;
        }

        public ISerTab CreateTab(LayoutType layoutType)
        {
            // This overload only asks the data object for a tab of the layout type and adds no
            // cells here.
            return _serClientDataObject.NewTab(layoutType);
        }

        public ISerTab CreateInvestigationTab(ISerCellGridDefinition layout)
        {
            // A null layout falls back to the four-up layout; the same rule holds in
            // CreateTrafficXpertTab.
            if (layout == null)
            {
                layout = _layoutManager.FourUpLayout;
            }

            var tab = CreateTab(layout);
            tab.TabType = TabType.Investigation;

            return tab;
        }

        public ISerTab CreateTrafficXpertTab(ISerCellGridDefinition layout)
        {
            if (layout == null)
            {
                layout = _layoutManager.FourUpLayout;
            }

            var tab = CreateTab(layout);
            tab.TabType = TabType.TrafficXpert;

            return tab;
        }

        /// <summary>
        /// Automatically docks Prime if all of the following conditions are met:
        /// 1.) The new window is shown maximized.
        /// 2.) The new window and the already opened Prime window is on the same display.
        /// </summary>
        /// <param name="newDockCandidate">New window to be auto-docked</param>
        /// <param name="showMaximized">Window state of the new window</param>
        private void HandleAutoDockPrimeInNewWindow(ICanDockPrime newDockCandidate, bool showMaximized)
        {
            // Docking only happens when the window opens maximized, prime is not already docked,
            // and the client is not in shared display mode.
            if (showMaximized && PrimeDockManager != null && PrimeDockManager.IsPrimeDocked == false && !_globalWindowManager.IsSharedDisplayMode)
            {
                var w1 = PrimeDockManager.PrimeCurrentWindow as Window;
                var w2 = newDockCandidate as Window;
                // Both sides must be WPF windows on the same screen; any other dock candidate is
                // left as it is.
                if (w2 != null && w1 != null && w2.IsOnSameScreen(w1))
                {
                    PrimeDockManager.DockPrimeInTabWindow(newDockCandidate, PrimeDockPosition.Bottom);
                }
            }
        }

        private ISerWindow CreateNewSerWindow(Rect? placement, bool maximized)
        {
            IList<Window> allExistingWindows = _globalWindowManager.GetSortedWindows().ToList();
            double top = 50;
            double left = 50;
            double width = 600;
            double height = 500;

            // If placement info is not present use an offset cascade on the screen of the cursor
            if (placement != null)
            { 
                // Clamped so a saved position to the left of or above the virtual screen still
                // opens on screen; width and height are taken as given.
                left = Math.Max(placement.Value.Left, SystemParameters.VirtualScreenLeft);
                top = Math.Max(placement.Value.Top, SystemParameters.VirtualScreenTop);
                width = placement.Value.Width;
                height = placement.Value.Height;
            }
            else if(allExistingWindows.Count >= 2) // Since we added two default tab windows from the start, offset shouldn't happen until three windows
            {
                // Cascading goes on the screen under the cursor, and falls back to the primary
                // screen if none is found.
                Screen screen = Screen.FromPoint(System.Windows.Forms.Cursor.Position);

                if (screen == null)
                {
                    screen = Screen.PrimaryScreen;
                }
                
                var defaultBounds = DragHelper.GetPercentageOfRect(screen.Bounds, Settings.Default.DefaultTabAsPercentOfScreen);
                // The count is taken modulo 3, so the offset cycles 0, 1, 2 and new windows repeat
                // the same three positions.
                var offset = this.GetThenIncrementCascadeCount(screen) % NEW_WINDOW_CASCADE;

                // Shift each new window towards the top left corner
                // taking into account the offset to maintain the gap still.
                defaultBounds.X = defaultBounds.Left - (NEW_WINDOW_CASCADE - offset) * NEW_WINDOW_GAP;
                // The shift is (3 - offset) gaps up and left of the default spot; with offset 0, 1
                // and 2 that is 3, 2 and 1 gaps, so each new window lands one gap further
                // down-right.
                defaultBounds.Y = defaultBounds.Top  - (NEW_WINDOW_CASCADE - offset) * NEW_WINDOW_GAP;

                left   = defaultBounds.Left;
                top    = defaultBounds.Top;
                width  = defaultBounds.Width;
                height = defaultBounds.Height;
            }

            ISerWindow window = _serClientDataObject.NewWindow();
            window.Id = Guid.NewGuid();
            window.Height = height;
            window.Width = width;
            window.Top = top;
            window.Left = left;
            window.SelectedTabIndex = 0;
            // A ZIndex of -1 is the value every new window starts with.
            window.ZIndex = -1;

            if (maximized)
            {
                window.WindowState = Dranetia.Serenity.Resources.Custom.WindowState.Maximized;
            }

            return window;
        }

        private int GetThenIncrementCascadeCount(Screen screen)
        {
            // Returns the current cascade count of the screen and increments it.
            int diff = 0;
            if (_cascadeCountByScreen.ContainsKey(screen))
            {
                diff = _cascadeCountByScreen[screen];
            }
            else
            {
                // The first request for a screen adds it with count 0, so that screen's first
                // cascade offset is 0.
                _cascadeCountByScreen.Add(screen, diff);
            }

            _cascadeCountByScreen[screen] = diff + 1;

            // Pick a value to modulate with in the outer logic.
            return diff;
        }

        private TabWindow NewTabWindow(ISerTab serTab, Rect? placement, bool maximized)
        {
            ISerWindow window = CreateNewSerWindow(placement, maximized);

            if (serTab != null)
            {
                // The tab is cloned so the caller's tab is not added to the window; VideoQuality
                // is copied over onto the clone.
                ISerTab newTab = (ISerTab)serTab.Clone();
                newTab.VideoQuality = serTab.VideoQuality;
                window.Tabs.Add(newTab);
            }

            // With no active workspace the window is still created, but it is not recorded in any
            // workspace.
            ActiveWorkspace?.Windows.Add(window);
            return CreateTabWindow(window);
        }


        public TabWindow OpenNewTabWindow(ISerTab serTab, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            TabWindow window = this.NewTabWindow(serTab, placement, showMaximized);
            window.Show();

            // This runs after Show, so the window is already placed on a screen for the
            // same-screen check.
            HandleAutoDockPrimeInNewWindow(window, showMaximized);

            return window;
        }

        public TabWindow OpenNewTabWindow(IList<ISerTab> serTabs, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            // This call has to be made on the UI thread because it updates the data model,
            // and opening a window has to be done on the UI thread as well.
            return _dispatcher.Dispatch(() =>
            {
                ISerWindow window = this.CreateNewSerWindow(placement, showMaximized);
                foreach(ISerTab serTab in serTabs)
                {
                    if (serTab != null)
                    {
                        // Null entries are skipped and each tab is cloned, so the caller's list
                        // and tabs are not added to the window.
                        window.Tabs.Add((ISerTab)serTab.Clone());

                    }
                }

                if (ActiveWorkspace != null)
                {
                    ActiveWorkspace.Windows.Add(window);
                }

				TabWindow tabWindow = CreateAndDisplayTabWindow(window);
				HandleAutoDockPrimeInNewWindow(tabWindow, showMaximized);

                return tabWindow;
            });
        }

        public async Task OpenNewTabWindow(CellViewModelBase existingCell, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            ISerCellGridDefinition layout = _layoutManager.OneUpLayout;

            // Create a new tab with the 1x1 grid
            ISerTab newTab = this.CreateTab(layout);

            // Open a new tab
            TabWindow newWindow = this.OpenNewTabWindow(newTab, placement, showMaximized, sourceTrigger);
            // If the new window has no TabViewModel for its selected tab, no cell is moved and the
            // method ends.
            TabViewModel newTabViewModel = newWindow?.ViewModel?.TabCVM?.SelectedTabViewModel as TabViewModel;
            if (newTabViewModel == null)
            {
                return;
            }
            
            // Do cell swap after cells are loaded
            await await DispatcherWrapper.InvokeAsync(async () =>
            {
                // The swap waits for the tab's cells to load, since the destination is the first
                // cell of the new one-up tab.
                await newTabViewModel.LoadingTask;
                CellViewModelBase dstCell = newTabViewModel.CellViewModels.FirstOrDefault();
                var cellSwap = new InterTabCellSwap(existingCell, dstCell);
                cellSwap.Execute();
            }, newWindow.Dispatcher, DispatcherPriority.Normal);
        }

        public ITabWindow OpenNewTabWindow(IList<ISerDataSource> dataSources, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger, TabCellsPlaybackState playbackStateOfTabCells = null)
        {
            List<ISerTab> tabs = new List<ISerTab>();
            int count = dataSources.Count;
            // Four sources fill a tab, so 5 sources give Ceiling(5 / 4.0) = 2 tabs; an empty list
            // gives 0 tabs and a window with no tabs.
            int tabNumber = (int)Math.Ceiling(count / 4.0);
            ISerCellGridDefinition layoutToUse = GetPreferredLayout(count, sourceTrigger);

            for (int currentTabNumber = 0; currentTabNumber < tabNumber; currentTabNumber++)
            {
                //create new tab
                ISerTab tab = CreateTab(layoutToUse);

                // Sources are taken from the end of the list through --count, so the last source
                // goes into the first cell of the first tab.
                for (int cellNumber = 0; cellNumber < 4 && count > 0; cellNumber++)
                {
                    //create new 2x2 cell and add camera
                    ISerCell cell = tab.Cells[cellNumber];
                    cell.ContentType = CellContentType.Source;
                    cell.DataSourceID = dataSources[--count].ID;

                    if (playbackStateOfTabCells != null)
                    {
                        cell.RejoinSync = playbackStateOfTabCells.IsInSync;
                        cell.SyncPlaybackState = playbackStateOfTabCells.SyncPlaybackState;
                        cell.SinglePlaybackState = playbackStateOfTabCells.PlaybackState;
                    }
                }
                tabs.Add(tab);
            }

            TabWindow window = OpenNewTabWindow(tabs, placement, showMaximized, sourceTrigger);

            // Auto PTZ is checked only when exactly one source was opened.
            if (dataSources.Count == 1 && window.ViewModel.TabCVM.SelectedTabViewModel is TabViewModel tabViewModel)
            {
                tabViewModel.IsNewWindowCheckAutoPtz = true;
            }

            return window;
        }

        public TabWindow OpenNewTabWindow(IList<IDataSourceStartInfo> launchContents, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger, TabCellsPlaybackState playbackStateOfTabCells = null)
        {
            List<ISerTab> tabs = new List<ISerTab>();
            int count = launchContents.Count;
            int tabNumber = (int)Math.Ceiling(count / 4.0);
            // A one-up layout is used only for a single item, so the loop never reaches more than
            // one cell of it.
            ISerCellGridDefinition layoutToUse = GetPreferredLayout(count, sourceTrigger);

            for (int currentTabNumber = 0; currentTabNumber < tabNumber; currentTabNumber++)
            {
                //create new tab
                ISerTab tab = CreateTab(layoutToUse);

                for (int cellNumber = 0; cellNumber < 4 && count > 0; cellNumber++)
                {
                    //create new 2x2 cell and add camera
                    ISerCell cell = tab.Cells[cellNumber];
                    IDataSourceStartInfo launchContent =  launchContents[--count];
                    cell.ContentType = CellContentType.Source;
                    cell.DataSourceID = launchContent.ID;

                    if (playbackStateOfTabCells != null)
                    {
                        cell.RejoinSync = playbackStateOfTabCells.IsInSync;
                        cell.SyncPlaybackState = playbackStateOfTabCells.SyncPlaybackState;
                        cell.SinglePlaybackState = playbackStateOfTabCells.PlaybackState;
                    }
                    else if (!launchContent.PlayParameter.IsLive()) 
                    {
                        // When we are launching an archive source with no playback state/bookmark we need to create one to add to the cell
                        // Protect against the case when the PlaybackState is null
                        const int TIME_HALF_SEC = 30;
                        // The cell opens paused at the anchor time, with a 60-minute window that
                        // runs 30 minutes before and after it.
                        var dt = launchContent.PlayParameter.Anchor.ToDateTimeUtc();
                        var pbState = new SerPlaybackState(VcrMode.PAUSE, 
                            0, 
                            dt, 
                            dt.AddMinutes(-TIME_HALF_SEC), 
                            dt.AddMinutes(TIME_HALF_SEC), 
                            TIME_HALF_SEC * 2);
                        cell.SinglePlaybackState = pbState;
                    }
                }
                tabs.Add(tab);
            }

            TabWindow window = OpenNewTabWindow(tabs, placement, showMaximized, sourceTrigger);

            if (launchContents.Count == 1 && window.ViewModel.TabCVM.SelectedTabViewModel is TabViewModel tabViewModel)
            {
                tabViewModel.IsNewWindowCheckAutoPtz = true;
            }

            return window;
        }

        private ISerCellGridDefinition GetPreferredLayout(int itemCount, LaunchContentSourceTriggerType sourceTrigger)
        {
            bool use1x1Layout = false;

            // Check for 1x1 layout condition
            if (sourceTrigger == LaunchContentSourceTriggerType.DRAG_AND_DROP && itemCount == 1)
            {
                use1x1Layout = true;
            }
            else if (sourceTrigger == LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK && itemCount == 1)
            {
                if (UserPreferences.SourceDoubleClickOption == SourceDoubleClickOptions.open_new_tab_in_1x1)
                {
                    use1x1Layout = true;
                }
            }

            return use1x1Layout ? _layoutManager.OneUpLayout : _layoutManager.FourUpLayout;
        }

        public TabWindow OpenNewTabWindow(IList<IHaveCellStartInfo> dataSources, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            List<ISerTab> tabs = new List<ISerTab>();
            int count = dataSources.Count;
            int tabNumber = (int)Math.Ceiling(count / 4.0);
            ISerCellGridDefinition layoutToUse = _layoutManager.FourUpLayout;

            for (int currentTabNumber = 0; currentTabNumber < tabNumber; currentTabNumber++)
            {
                //create new tab
                ISerTab tab = CreateTab(layoutToUse);

                for (int cellNumber = 0; cellNumber < 4 && count > 0; cellNumber++)
                {
                    //create new 2x2 cell and add camera
                    ISerCell cell = tab.Cells[cellNumber];
                    IHaveCellStartInfo dataSource =  dataSources[--count];
                    
                    // Each source fills its own cell; if it is scheduled for playback, it also
                    // fills a new playback state for that cell.
                    dataSource.SetCellInfo(cell);
                    
                    if (dataSource.isScheduledForPlayback)
                    {
                        SerPlaybackState playbackState = new SerPlaybackState();

                        dataSource.SetPlaybackState(playbackState);
                        cell.SinglePlaybackState = playbackState;
                    }
                }
                tabs.Add(tab);
            }
            return OpenNewTabWindow(tabs, placement, showMaximized, sourceTrigger);
        }

        public TabWindow OpenNewTabWindow(BookmarkModel bookmark, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            List<ISerDataSource> dataSourceList = new List<ISerDataSource>
            {
                bookmark.SerDataSource
            };

            // The bookmark becomes one source, so it opens through the data source path with the
            // bookmark's playback state.
            TabWindow tabWindow = OpenNewTabWindow(dataSourceList, placement, showMaximized, sourceTrigger, new TabCellsPlaybackState(bookmark)) as TabWindow;
            return tabWindow;
        }

        public void OpenNewTabWindow(IPluginStartInfo plugin, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            //create new tab
            var tab = CreateTab(_layoutManager.OneUpLayout);
            var cell = tab.Cells[0];

            if (cell != null)
            {
                // Extension plugins get the Plugin content type; every other plugin type is
                // treated as an SDK plugin.
                cell.ContentType = (plugin.Type == PluginType.ExtensionPlugin) ? CellContentType.Plugin : CellContentType.SDKPlugin;
                cell.PluginID = plugin.ID;
                cell.PluginKey = plugin.Key;
            }

            OpenNewTabWindow(tab, placement, showMaximized, sourceTrigger);
        }


        public void OpenNewTabWindow(MapDrawingModel mapModel, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger)
        {
            var tab = CreateTab(_layoutManager.OneUpLayout);

            ISerCell cell = tab.Cells[0];

            if (cell != null)
            {
                cell.ContentType = CellContentType.Map;
                cell.MapID = mapModel.ID;
            }

            OpenNewTabWindow(tab, placement, showMaximized, sourceTrigger);
        }
    }
}
