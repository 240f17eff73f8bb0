using Functional.Option;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.ControlOrder;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    /// <summary>
    /// Handles creation of orders used to construct a new tab from the current tab.
    /// </summary>
    public class CollabTabOrderFactory
    {
        private readonly IPluginFactory _pluginFactory;

        public CollabTabOrderFactory(IPluginFactory pluginFactory)
        {
            _pluginFactory = pluginFactory;
        }

        /// <summary>
        /// Creates a list of orders to transition the current tab to the new tab.
        /// </summary>
        /// <param name="countOfVisibleViewModels">
        /// The number of view models that are currently visible in the current tab's container.
        /// Not necessarily equal to the number of cells.  I.e., if sync playback is cascaded, there will be 1 container but many view models.
        /// Only supporting orders for visible view models ensures everything is done using the new tab's definition.  Other cells are restored at the end of transition
        /// using order provided by TabContainerViewModel.GetOrdersToRestoreMinimizedAndInvisibleCollaborativeTabCells.
        /// </param>
        public List<TabControlOrder> BuildOrders(ITabDefinitionModel currentTab, ITabDefinitionModel newTab, int countOfVisibleViewModels)
        {
            if (currentTab == null)
            {
                throw new ArgumentNullException(nameof(currentTab));
            }

            if (newTab == null)
            {
                throw new ArgumentNullException(nameof(newTab));
            }

            if (currentTab.Tab == null)
            {
                throw new InvalidOperationException($"{nameof(currentTab)}.{nameof(currentTab.Tab)} cannot be null.");
            }

            if (newTab.Tab == null)
            {
                throw new InvalidOperationException($"{nameof(newTab)}.{nameof(newTab.Tab)} cannot be null.");
            }

            if (currentTab.Layout == null)
            {
                throw new InvalidOperationException("Current tab has no layout defined.");
            }

            if (newTab.Layout == null)
            {
                throw new InvalidOperationException("New tab has no layout defined.");
            }

            // The order list is built in this sequence: layout, tab definition, per-cell orders,
            // sync playback, then maximize. The maximize order is added last so that it compares
            // against the cell index state after every other change.
            var orders = new List<TabControlOrder>();

            // The layout changes first so that the per-cell orders below refer to cells of the new
            // layout.
            if (currentTab.LayoutID != newTab.LayoutID)
            {
                try
                {
                    // Enum.Parse throws when the layout ID is not a LayoutType name.
                    var changeLayoutOrder = CreateChangeLayoutOrder(newTab.LayoutID);
                    orders.Add(changeLayoutOrder);
                }
                catch (Exception ex)
                {
                    Log.DebugException($"Could not add {nameof(ChangeLayoutOrder)} due to an exception.", ex);
                    // If the new layout cannot be applied, no cell orders are built, because cell
                    // indexes would refer to the wrong grid. The caller receives whatever was
                    // added before the failure, which is an empty list here.
                    return orders;
                }
            }

            if (currentTab.IsCollaborative != newTab.IsCollaborative ||
                currentTab.Name != newTab.Name)
            {
                var changeTabOrder = new ChangeTabDefinitionOrder(newTab);
                orders.Add(changeTabOrder);
            }

            // With no visible view models, no per-cell orders are produced. The current tab takes
            // over the new tab's cells, keeping its own instance ID and video quality so it is
            // still recognized as the same tab.
            if (countOfVisibleViewModels == 0)
            {
                // Process all cells, suppressing any video launch.  The new ones will be loaded according to sync playback in the completion of the orders returned.
                newTab.Tab.Id = currentTab.TabInstanceId;
                newTab.Tab.VideoQuality = currentTab.VideoQuality;
                // This replaces the current tab's cell list. The maximized index read further down
                // therefore comes from the new tab on both sides, so no MaximizeCellOrder is added
                // in this branch.
                currentTab.Tab = newTab.Tab;
            }
            else
            {
                ProcessCellOrders(orders, currentTab, newTab, countOfVisibleViewModels);
            }

            // Sync playback is only considered when at least one new cell joins the sync group. A
            // tab with no synced cells gets no sync order, even if its state differs.
            if (newTab.Tab.Cells.Any(cell => cell.IsInSyncGroup))
            {
                ProcessSyncPlayback(orders, currentTab, newTab);
            }

            // A null index means no cell is maximized and maps to -1. For example, if the old
            // value is 2 and the new one is null, the order is (-1, 2).
            var newMaximizedIndex = newTab.Tab.MaximizedCellIndex ?? -1;
            var oldMaximizedIndex = currentTab.Tab.MaximizedCellIndex ?? -1;
            if (newMaximizedIndex != oldMaximizedIndex)
            {
                orders.Add(new MaximizeCellOrder(newMaximizedIndex, oldMaximizedIndex));
            }

            return orders;
        }

        private void ProcessCellOrders(ICollection<TabControlOrder> orders, ITabDefinitionModel currentTab, ITabDefinitionModel newTab, int countOfVisibleViewModels)
        {
            // Only cells with both a new definition and a visible view model are processed. For
            // example, 9 new cells and 4 visible view models process indexes 0 to 3, and the rest
            // are restored later.
            var newCellCount = newTab.Tab.Cells?.Count ?? 0;
            for (var i = 0; i < Math.Min(newCellCount, countOfVisibleViewModels); i++)
            {
                var newCell = newTab.Tab.Cells[i];
                var currCell = currentTab.Tab.Cells?[i];

                // A cell that becomes empty gets a close order and nothing else, so no sync, zoom
                // or rotation order is emitted for it.
                if (currCell != null && currCell.ContentType != CellContentType.Empty && newCell.ContentType == CellContentType.Empty)
                {
                    // Close cell order, if it's not already empty.
                    orders.Add(new CloseCellOrder(i));
                    continue;
                }

                var newMaximizedIndex = newTab.Tab.MaximizedCellIndex ?? -1;
                var autoMaximize = (i == newMaximizedIndex);

                // When the current tab has no cell at this index, currCell is null and none of the
                // branches match, so the cell gets no order.
                if (currCell?.ContentType == CellContentType.Empty)
                {
                    ProcessEmptyCurrentCell(orders, i, newCell, autoMaximize);
                }
                else if (currCell?.ContentType == CellContentType.Video)
                {
                    ProcessVideoCurrentCell(orders, i, currCell, newCell, autoMaximize);
                }
                else if (currCell?.ContentType == CellContentType.ContentPlugin)
                {
                    ProcessPluginCurrentCell(orders, i, currCell, newCell, autoMaximize);
                }
                else if (currCell?.ContentType == CellContentType.OverlayPlugin)
                {
                    ProcessOverlayPluginCurrentCell(orders, i, currCell, newCell, autoMaximize);
                }
            }
        }

        private void ProcessSyncPlayback(ICollection<TabControlOrder> orders, ITabDefinitionModel currentTab, ITabDefinitionModel newTab)
        {
            var currentState = currentTab.CurrentSyncPlaybackState;
            var newState = newTab.CurrentSyncPlaybackState;

            if (newState == null)
            {
                Log.Debug("No sync playback orders.");
                return;
            }

            var currPlayParam = currentState?.PlayParameter;
            var newPlayParam = newState.PlayParameter;
            // An order is sent only when the new state carries play parameters that differ from
            // the current ones. A null current state counts as different.
            if (newPlayParam != null && !newPlayParam.Equals(currPlayParam))
            {
                orders.Add(new SyncPlaybackVideoControlOrder(newState.PlayParameter, newState));
            }
        }

        /// <summary>
        /// Processes the orders necessary to transition an empty cell to a cell defined by the new cell parameters.
        /// </summary>
        private void ProcessEmptyCurrentCell(ICollection<TabControlOrder> orders, int cellIndex, ISerCell newCell, bool autoMaximize)
        {
            switch (newCell.ContentType)
            {
                case CellContentType.Empty:
                // Map cells are treated like empty cells, and no order is produced for them.
                case CellContentType.Map:
                    // Already an empty cell.  Nothing to do.
                    break;
                case CellContentType.Video:
                    {
                        orders.Add(CreateLaunchVideoOrder(cellIndex, newCell.DataSourceID, newCell.CollaborativePlaybackState, autoMaximize, (VideoRotation)newCell.VideoRotation));
                        break;
                    }

                case CellContentType.ContentPlugin:
                    {
                        orders.Add(CreateLoadContentPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                case CellContentType.OverlayPlugin:
                    {
                        orders.Add(CreateLoadOverlayPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                default:
                    // Any content type not handled above throws, which aborts building the whole
                    // order list.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Processes the orders necessary to transition a video cell to a cell defined by the new cell parameters.
        /// </summary>
        private void ProcessVideoCurrentCell(ICollection<TabControlOrder> orders, int cellIndex, ISerCell currentCell, ISerCell newCell, bool autoMaximize)
        {
            switch (newCell.ContentType)
            {
                case CellContentType.Empty:
                case CellContentType.Map:
                    break;
                case CellContentType.Video:
                    {
                        AddOrdersForVideo(orders, cellIndex, currentCell, newCell, autoMaximize);
                        break;
                    }

                case CellContentType.ContentPlugin:
                    {
                        orders.Add(CreateLoadContentPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                case CellContentType.OverlayPlugin:
                    {
                        orders.Add(CreateLoadOverlayPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adds common orders for a video cell [i.e., starting playback, toggle sync playback, and digital PTZ].  Used when determining required orders to take the current cell the new cell's state.
        /// </summary>
        private void AddOrdersForVideo(ICollection<TabControlOrder> orders, int cellIndex, ISerCell currentCell, ISerCell newCell, bool autoMaximize)
        {
            // Determine if newCell is is part of (in or out of) the sync group.
            if (newCell.IsInSyncGroup != currentCell.IsInSyncGroup)
            {
                orders.Add(new ToggleSyncPlaybackOrder(cellIndex, newCell.IsInSyncGroup));
            }

            // Determine if current cell needs to start playback for a new stream.
            if (currentCell?.DataSourceID == newCell.DataSourceID && !newCell.IsInSyncGroup)
            {
                // Currently playing video using same data source, determine that play parameters have not changed.
                var newDataSourcePlayParameter = newCell?.CollaborativePlaybackState?.PlayParameter;
                var currenntCellPlayParameter = currentCell?.CollaborativePlaybackState?.PlayParameter;

                // If the new cell has no play parameters, the values count as unequal.
                // CreateVideoControlOrder reads PlayParameter from CollaborativePlaybackState,
                // so a new cell without one gets no control order.
                var playParametersAreEqual = (newDataSourcePlayParameter?.Equals(currenntCellPlayParameter) == true);
                if (!playParametersAreEqual && newCell.CollaborativePlaybackState != null)
                {
                    orders.Add(CreateVideoControlOrder(cellIndex, newCell.CollaborativePlaybackState));
                }
            }
            else if (currentCell?.DataSourceID != newCell.DataSourceID)
            {
                // Current cell is not playing video from the same data source as new cell.  Start playback.
                orders.Add(CreateLaunchVideoOrder(cellIndex, newCell.DataSourceID, newCell.CollaborativePlaybackState, autoMaximize, (VideoRotation)newCell.VideoRotation));
            }

            // Start PTZ digital operation according to new cell's PTZ operation.
            if (currentCell != null && newCell != null &&
                !(currentCell.PreviousPtzStatus == newCell.PreviousPtzStatus &&
                  SerPtzState.AlmostEqual(currentCell.PreviousPtzState, newCell.PreviousPtzState,
                      Constants.SerPtzStateCollabTabPrecision)))
            {
                // Restart PTZ operation
                orders.Add(new DigitalPTZOrder(cellIndex, newCell.PreviousPtzState, newCell.PreviousPtzStatus));
            }

            // The rotation order is issued even when a launch order above already carried the
            // rotation.
            if (currentCell?.VideoRotation != newCell.VideoRotation)
            {
                // Rotate video orientation
                orders.Add(new VideoRotateOrder(cellIndex, newCell.VideoRotation));
            }
        }

        /// <summary>
        /// Processes the orders necessary to transition a content plugin cell to a cell defined by the new cell parameters.
        /// </summary>
        private void ProcessPluginCurrentCell(ICollection<TabControlOrder> orders, int cellIndex, ISerCell currentCell,
            ISerCell newCell, bool autoMaximize)
        {
            switch (newCell.ContentType)
            {
                case CellContentType.Empty:
                case CellContentType.Map:
                    break;
                case CellContentType.Video:
                    {
                        orders.Add(CreateLaunchVideoOrder(cellIndex, newCell.DataSourceID, newCell.CollaborativePlaybackState, autoMaximize, (VideoRotation)newCell.VideoRotation));
                        break;
                    }

                case CellContentType.ContentPlugin:
                    {
                        // The same plugin ID and key keeps the running plugin, and a differing
                        // PluginState alone does not reload it.
                        if (newCell.PluginID == currentCell.PluginID && newCell.PluginKey == currentCell.PluginKey)
                        {
                            // Plugins are the same; nothing to do.
                            break;
                        }

                        orders.Add(CreateLoadContentPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));

                        break;
                    }

                case CellContentType.OverlayPlugin:
                    {
                        orders.Add(CreateLoadOverlayPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Processes the orders necessary to transition an overlay plugin cell to a cell defined by the new cell parameters.
        /// </summary>
        private void ProcessOverlayPluginCurrentCell(ICollection<TabControlOrder> orders, int cellIndex,
            ISerCell currentCell, ISerCell newCell, bool autoMaximize)
        {
            switch (newCell.ContentType)
            {
                case CellContentType.Empty:
                case CellContentType.Map:
                    break;
                case CellContentType.Video:
                    {
                        // An overlay cell that turns into video uses its own conversion order
                        // rather than a plain launch.
                        orders.Add(CreateOverlayPluginToVideoCellOrder(cellIndex, newCell.DataSourceID, newCell.CollaborativePlaybackState));
                        break;
                    }

                case CellContentType.ContentPlugin:
                    {
                        orders.Add(CreateLoadContentPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                        break;
                    }

                case CellContentType.OverlayPlugin:
                    {
                        // An overlay plugin that stays the same also gets the video orders,
                        // because it sits over a video stream that can still change.
                        if (newCell.PluginID != currentCell.PluginID || newCell.PluginKey != currentCell.PluginKey)
                        {
                            // Plugins are different, load plugin.
                            orders.Add(CreateLoadOverlayPluginOrder(cellIndex, GetPluginStartInfo(newCell), newCell.PluginState));
                            break;
                        }

                        AddOrdersForVideo(orders, cellIndex, currentCell, newCell, autoMaximize);

                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #region CreateOrders

        private LoadVideoOrder CreateLaunchVideoOrder(int cellIndex, string dataSourceId, ISerPlaybackState playbackState, bool autoMaximize, VideoRotation rotation)
        {
            return new LoadVideoOrder(cellIndex, dataSourceId, playbackState, autoMaximize, rotation);
        }

        private VideoControlOrder CreateVideoControlOrder(int cellIndex, ISerPlaybackState playbackState)
        {
            return new VideoControlOrder(cellIndex, playbackState.PlayParameter, playbackState);
        }

        private ChangeLayoutOrder CreateChangeLayoutOrder(string layoutId)
        {
            // Parsing is case-sensitive, and a numeric string is also accepted as a layout value.
            var order = new ChangeLayoutOrder((LayoutType)Enum.Parse(typeof(LayoutType), layoutId));
            return order;
        }

        private LoadContentPluginOrder CreateLoadContentPluginOrder(int cellIndex, IPluginStartInfo startInfo, string pluginState)
        {
            return new LoadContentPluginOrder(cellIndex, startInfo, pluginState);
        }

        private LoadOverlayPluginOrder CreateLoadOverlayPluginOrder(int cellIndex, IPluginStartInfo startInfo, string pluginState)
        {
            return new LoadOverlayPluginOrder(cellIndex, startInfo, pluginState);
        }

        private OverlayPluginToVideoCellOrder CreateOverlayPluginToVideoCellOrder(int cellIndex, string dataSourceId, ISerPlaybackState playbackState)
        {
            return new OverlayPluginToVideoCellOrder(cellIndex, dataSourceId, playbackState);
        }
        #endregion CreateOrders

        /// <summary>
        /// Gets the <see cref="IPluginStartInfo"/> for the plugin defined in the <see cref="ISerCell"/>
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when plugin not found.</exception>
        private IPluginStartInfo GetPluginStartInfo(ISerCell cell)
        {
            Option<PluginMetaData> pluginMetaData = _pluginFactory.Get(cell.PluginID, cell.PluginKey);
            // A plugin that is not installed throws here. This propagates out of BuildOrders,
            // because only the layout step catches exceptions.
            return pluginMetaData.Match<PluginMetaData>(
                () => { throw new InvalidOperationException($"Plugin ID={cell.PluginID},Key={cell.PluginKey} not found."); },
                p => { return p; });
        }
    }
}
