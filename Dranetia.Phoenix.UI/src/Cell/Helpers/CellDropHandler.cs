/*
 * Routes everything dropped on a cell. The parent tab sees the drop data first and can take over;
 * if it does not, the drop payload's plugins, data sources and maps are passed in turn to their
 * handlers, and each handler returns at once on an empty list. If a dragged cell view model is
 * present, it is loaded into this cell when the target is part of a sequence tab; otherwise the
 * two cells are swapped, using a swap type chosen by whether they share a tab. After the drop, the
 * cell's drop-target state, the event's handled flag and the cursor override are reset, unless the
 * data held no cell view model.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Windows;
using Host = Dranetia.Phoenix.PluginHost.Host;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellDropHandler
    {
        private readonly CellViewModelBase _cell;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IBookmarkManager _bookmarkManager;
        private readonly INavigationManager _navigationManager;

        public CellDropHandler(CellViewModelBase cell, IWorkspaceManager workspaceManager, IBookmarkManager bookmarkManager, INavigationManager navigationManager)
        {
            _cell = cell;
            _workspaceManager = workspaceManager;
            _bookmarkManager = bookmarkManager;
            _navigationManager = navigationManager;
        }

        /// <summary>
        /// Does nothing unless the cell is currently flagged as a drop target.
        /// </summary>
        public void CellBase_Drop(DragEventArgs e)
        {
            if (_cell.IsDropTarget)
            {
                // Stays true on every path except data without a cell view model. The early
                // returns and exceptions therefore still reach the reset in the finally block.
                bool endingCommandDrag = true; // determines if command dragging needs to be completed
                try
                {
                    // Notify the parent tab first.
                    if (_cell?.ParentTabViewModel.Drop(e.Data) == true)
                    {
                        return;
                    }

                    // All three handlers always run; a payload holding only data sources, for
                    // example, leaves plugins and maps untouched. HandleDataSourcesDrop clears the
                    // drop-target flag even for an empty list.
                    Host.DropPayload dropPayload = e.Data.GetDropPayload();
                    HandleDropFromSourceList(dropPayload.Plugins);
                    HandleDataSourcesDrop(dropPayload.DataSources);
                    HandleDropFromSourceList(dropPayload.Maps);

                    // Without a dragged cell the finally block skips its reset, so the handled
                    // flag and cursor override are left as they are.
                    if (e.Data.GetDataPresent(typeof(CellViewModelBase)))
                    {
                        TabViewModelBase tabViewModelBase = this._cell.ParentTabViewModel as TabViewModelBase;
                        CellViewModelBase draggedCellViewModelBase = (CellViewModelBase)e.Data.GetData(typeof(CellViewModelBase));

                        // Dropping a cell onto itself, or data that casts to null, does nothing
                        // beyond the cleanup.
                        if (draggedCellViewModelBase != null && draggedCellViewModelBase != this._cell)
                        {
                            VideoCellViewModelBase draggedVideoCell = draggedCellViewModelBase as VideoCellViewModelBase;
                            if (draggedVideoCell != null && this._cell.IsPartOfSequenceTab(draggedVideoCell))
                            {
                                // A video cell dragged within a sequence tab is not swapped: its
                                // data source and storage source are loaded into this cell,
                                // started without waiting for completion.
                                this._cell.LoadDataSource(draggedVideoCell.DataSource, draggedVideoCell.SelectedDataStorageSource).RunAsync();
                            }
                            else
                            {
                                // Switch the cell back to regular mode when the source or destination are maximized.
                                if (draggedCellViewModelBase.IsMaximizedCellActivated &&
                                    this._cell is EmptyCellViewModel)
                                {
                                    // Applies only when the target is an empty cell. The dragged
                                    // cell's maximize command is run, and the target's own command
                                    // is run below under the same condition.
                                    draggedCellViewModelBase.MaximizeCellCommand.Execute(null);
                                }
                                if (this._cell.IsMaximizedCellActivated &&
                                    this._cell is EmptyCellViewModel)
                                {
                                    this._cell.MaximizeCellCommand.Execute(null);
                                }

                                if (draggedVideoCell != null)
                                {
                                    //CVXP-17796 Source quality tooltip staying visible after drag/drop.
                                    draggedVideoCell.ExecuteCloseSourceTooltip();
                                }

                                // Two empty cells have nothing to exchange, so the method returns
                                // and only the finally block runs.
                                if (this._cell is EmptyCellViewModel && draggedCellViewModelBase is EmptyCellViewModel)
                                {
                                    return;
                                }
                                CellSwap swapAction;
                                // Compares parent tabs to choose between a cross-tab swap and a
                                // same-tab swap.
                                if (this._cell.ParentTabViewModel != draggedCellViewModelBase.ParentTabViewModel)
                                {
                                    swapAction = new InterTabCellSwap(this._cell, draggedCellViewModelBase);
                                }
                                else
                                {
                                    swapAction = new IntraTabCellSwap(this._cell, draggedCellViewModelBase);
                                }

                                swapAction.Execute();

                                // CVXP-24203 With Layout/Grid Icon popup opened on the source Tab when the drag occurs, the new cell that lands
                                // in the source Tab is left in "drop target", light-blue highlight mode.
                                if (tabViewModelBase != null)
                                {
                                    // The target tab was captured before the swap. The cell is
                                    // selected there by the dragged cell's definition index after
                                    // the swap, and only when the tab is a TabViewModelBase.
                                    this._navigationManager.SelectCell(draggedCellViewModelBase.CellDefinition.Index, tabViewModelBase, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        endingCommandDrag = false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged at debug level and not rethrown; the finally block
                    // still resets the drop state.
                    Log.DebugException(ex);
                }
                finally
                {
                    if (endingCommandDrag)
                    {
                        this._cell.IsDropTarget = false;
                        e.Handled = true;
                        // Passing null clears the cursor override.
                        CursorHelper.OverrideCursor(null);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first plugin is used. If the cell already hosts a plugin, the shutdown manager
        /// is asked to close it with the new start info; otherwise a load message is sent for this
        /// cell.
        /// </summary>
        private void HandleDropFromSourceList(System.Collections.Generic.IList<IPluginStartInfo> plugins)
        {
            if (!plugins.Any())
            {
                return;
            }

            IPluginStartInfo pluginStartInfo = plugins.First();

            if (_cell.HasPlugin())
            {
                CommonViewModelLocator.Resolve<IShutdownManager>().RequestClose(_cell, pluginStartInfo);
            }
            else
            {
                Messenger.Default.Send(new LoadPluginMessage(pluginStartInfo, _cell));
            }

            _cell.IsDropTarget = false;
        }

        /// <summary>
        /// The finally block clears the drop-target flag on every path, including an empty list or
        /// an early return.
        /// </summary>
        internal void HandleDataSourcesDrop(System.Collections.Generic.IList<IDataSourceStartInfo> dataSources)
        {
            try
            {
                if (!dataSources.Any())
                {
                    return;
                }

                if (this._cell.ParentDetail != null)
                {
                    TabViewModelBase selectedTab = this._workspaceManager.GetCurrentSelectedTabViewModel(this._cell.ParentDetail.ParentWindow);

                    // When the selected tab supports cells, its cell capability handles the drop
                    // and the direct load below is skipped.
                    if (selectedTab?.Capabilities.Cells.IsSupported == true)
                    {
                        IDataSourceStartInfo cameraProcessInfo = dataSources.First();
                        // Only a single, non-live source is matched against bookmarks. The match
                        // needs both the same source ID and an exactly equal UTC time. A source
                        // whose anchor is 10:00:00Z matches a bookmark at 10:00:00Z; a one-second
                        // difference makes it an ordinary source-list drop.
                        if (dataSources.Count == 1 && !cameraProcessInfo.PlayParameter.IsLive())
                        {
                            DateTime startTime = cameraProcessInfo.PlayParameter.Anchor.ToDateTimeUtc();

                            // Need same source AND same time to link to bookmark
                            BookmarkModel bookmark = _bookmarkManager.Bookmarks.FirstOrDefault(bm => string.Equals(bm.DataSourceId, cameraProcessInfo.ID) && bm.Time == startTime);

                            if (bookmark != null)
                            {
                                selectedTab.Capabilities.Cells.HandleBookmarkListDrop(bookmark, this._cell);
                            }
                            else
                            {
                                selectedTab.Capabilities.Cells.HandleSourceListDrop(dataSources, this._cell);
                            }
                        }
                        else
                        {
                            selectedTab.Capabilities.Cells.HandleSourceListDrop(dataSources, this._cell);
                        }
                        return;
                    }
                }

                // Used when the cell has no parent detail or the selected tab does not support
                // cells; only the first data source is loaded.
                IDataSourceStartInfo dataSourceStartInfo = dataSources.First();
                if (dataSourceStartInfo != null)
                {
                    // Live sources load with a null time. Otherwise the current playback time is
                    // worked out against the system clock and converted to UTC.
                    var time = dataSourceStartInfo.PlayParameter.IsLive() ? null : dataSourceStartInfo.PlayParameter.GetCurrentPlaybackTime(NodaTime.SystemClock.Instance).ToDateTimeUtc() as DateTime?;
                    // The load is started without waiting for it to finish.
                    this._cell.LoadDataSourceAtTime(dataSourceStartInfo.ID, time).RunAsync();
                }
            }
            finally
            {
                this._cell.IsDropTarget = false;
            }
        }

        /// <summary>
        /// Only the first map is loaded, by the parent tab into this cell; unlike the other
        /// handlers, this one leaves the drop-target flag alone.
        /// </summary>
        private void HandleDropFromSourceList(System.Collections.Generic.IList<IMapStartInfo> mapStartInfos)
        {
            if (!mapStartInfos.Any())
            {
                return;
            }

            _cell.ParentTabViewModel.LoadMap(_cell, mapStartInfos.First());
        }
    }
}
