/*
 * Keeps a sorted cache of monitor walls read from the repository and sends user actions to
 * monitors. Those actions are cell selection, pushing a data source into a cell, fullscreen
 * toggles and layout changes. Each action goes either to the local monitor service or to the
 * repository's monitor object. Incoming change notifications become messenger messages or in-place
 * model updates, and UI-bound changes run through the dispatcher. Each registered MonitorViewer is
 * indexed under a "systemId_monitorId" key, so monitor and cell updates reach every viewer showing
 * that monitor. Remote cell indexes are 1-based and local model indexes are 0-based, so the code
 * converts between them in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.MonitorWalls;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    /// <summary>
    /// Also acts as the viewer registry: viewers call Register and Unregister, and the notification
    /// handlers use the same registry to find which viewers to refresh.
    /// </summary>
    public class MonitorWallManager : SeManagerBase, IMonitorWallManager, IMonitorViewerRegistry
    {
        #region MEMBERS
        private readonly ITabLayoutManager _layoutManager;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// One comparer sorts both the list returned to callers and the internal cache, so both
        /// have the same order.
        /// </summary>
        private readonly IComparer<MonitorWallModel> _monitorWallSorter = new MonitorWallTabSorter();

        /// <summary>
        /// A lookup with several values per key, so two viewers of the same monitor can be
        /// registered at once. Removal takes both key and viewer, so only that one viewer leaves
        /// the lookup.
        /// </summary>
        private readonly ConcurrentLookup<string, MonitorViewer> _loadedViewers =
            new ConcurrentLookup<string, MonitorViewer>();

        private readonly ILocalMonitorService _localMonitorService;
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Replaced, not mutated, on workspace reload and on logoff. Viewers registered earlier are
        /// not handed the new list by this class.
        /// </summary>
        private List<TabDefinitionModel> _tabLayouts = new List<TabDefinitionModel>();
        /// <summary>
        /// Filled only by GetMonitorWalls. GetMonitorWall and the wall and selection notification
        /// handlers read it to find the wall a change refers to.
        /// </summary>
        private readonly List<MonitorWallModel> _monitorWalls = new List<MonitorWallModel>();
        #endregion

        #region PROPS.FIELDS

        public IAsyncCommand LayoutSelectedCommand { get; }

        #endregion PROPS.FIELDS

        #region CTORS
        public MonitorWallManager(ISecurityManager securityManager, ITabLayoutManager layoutManager,
            IDispatcher dispatcher, IMessenger messenger, ILocalMonitorService localMonitorService,
            ILoginManager loginManager)
            : base(securityManager, messenger)
        {
            _layoutManager = layoutManager;
            _dispatcher = dispatcher;
            _localMonitorService = localMonitorService;
            _loginManager = loginManager;
            // The command parameter is a ChangeMonitorLayoutModel carrying the chosen tab
            // definition and the target monitor.
            LayoutSelectedCommand = new AsyncDelegateCommand<ChangeMonitorLayoutModel>(ExecuteLayoutSelectedCommand);
            // Until this message arrives, _tabLayouts stays empty, so viewers registered earlier
            // get an empty layout list.
            Messenger.Register<WorkspaceManagerReLoadedMessage>(this, WorkspaceManagerReLoadedMessageReceived);
        }

        private void WorkspaceManagerReLoadedMessageReceived(WorkspaceManagerReLoadedMessage obj)
        {
            // Only NORMAL tab definitions are offered as monitor layouts; other tab types are
            // filtered out.
            _tabLayouts = _layoutManager.GetNewTabDefinitionsList().Where(tab => tab.TabType == TabType.NORMAL).ToList();
        }

        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);
        }

        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);
            // Only the layout list is reset on logoff; the monitor wall cache and registered
            // viewers are left as they are.
            _tabLayouts = new List<TabDefinitionModel>();
        }
        #endregion CTORS

        #region METHODS.PUBLIC
        /// <summary>
        /// Flattens the repository's per-system groups into one list, tagging each wall with its
        /// group's system id and name. The returned list and _monitorWalls hold the same model
        /// instances but are separate lists, each sorted after filling.
        /// </summary>
        public async Task<IList<MonitorWallModel>> GetMonitorWalls()
        {
            IList<ISerMonitorWalls> serMonitorWallsList = await Repository.GetMonitorWallsAsync();
            var monitorWalls = new List<MonitorWallModel>();
            // Cleared before refilling, so repeated calls do not accumulate duplicate walls in the
            // cache.
            _monitorWalls.Clear();

            foreach (ISerMonitorWalls serMonitorWalls in serMonitorWallsList)
            {
                string systemId = serMonitorWalls.SystemId;
                string systemName = serMonitorWalls.SystemName;

                foreach (ISerMonitorWall serMonitorWall in serMonitorWalls.MonitorWalls)
                {
                    // Each conversion is awaited in turn, so walls are built one after another.
                    MonitorWallModel monitorWall = await serMonitorWall.ToMonitorWallModel(systemId, systemName);

                    _monitorWalls.Add(monitorWall);
                    monitorWalls.Add(monitorWall);
                }
            }
            // Sorting happens once after all walls are collected rather than on each insert.
            monitorWalls.Sort(_monitorWallSorter);
            _monitorWalls.Sort(_monitorWallSorter);
            return monitorWalls;
        }

        /// <summary>
        /// A cache miss triggers one full refresh through GetMonitorWalls. If the id is still
        /// absent afterwards, null is returned.
        /// </summary>
        public async Task<MonitorWallModel> GetMonitorWall(string monitorWallId)
        {
            MonitorWallModel monitorWall = null;

            if ((_monitorWalls == null) || (!_monitorWalls.Exists(x => x.Id == monitorWallId)))
            {
                await GetMonitorWalls();
            }

            if (_monitorWalls != null)
            {
                // Takes the first wall with a matching id; ids are compared as plain strings.
                monitorWall = _monitorWalls.FirstOrDefault(x => x.Id == monitorWallId);
            }
            return monitorWall;
        }

        /// <summary>
        /// Resolves the repository wall, then hands off to the async void
        /// UpdateMonitorCellSelection. The returned task finishes before the save does, and save
        /// failures are only logged there.
        /// </summary>
        public async Task PushMonitorCellSelectionUpdate(string systemId, string monitorWallId, int? monitorIndex,
            int? cellIndex, MonitorCellInputMode inputMode)
        {
            ISerMonitorWall serMonitorWall = await GetSerenityMonitorWall(systemId, monitorWallId);

            if (serMonitorWall != null)
            {
                // If either index is missing, both are sent as null, so a selection with only one
                // index is never passed on.
                if (cellIndex.HasValue && monitorIndex.HasValue)
                {
                    UpdateMonitorCellSelection(serMonitorWall, monitorIndex, cellIndex, inputMode);
                }
                else
                {
                    UpdateMonitorCellSelection(serMonitorWall, null, null, inputMode);
                }
            }
            else
            {
                // An unknown wall is only logged; no exception or result reaches the caller.
                Log.Debug("In PushMonitorCellSelectionUpdate, unable to find MonitorWall " + monitorWallId);
            }

        }

        /// <summary>
        /// Reports failure only through the boolean returned by the wall object, which is logged at
        /// debug level.
        /// </summary>
        private async void UpdateMonitorCellSelection(ISerMonitorWall serMonitorWall, int? monitorIndex, int? cellIndex,
            MonitorCellInputMode inputMode)
        {
            bool result = await serMonitorWall.UpdateMonitorCellSelection(monitorIndex, cellIndex, inputMode);
            if (!result)
            {
                Log.Debug($"In PushMonitorCellSelectionUpdate, unable to save monitor cell selections state for monitor index {monitorIndex} and cell index {cellIndex}");
            }
        }

        /// <summary>
        /// Resolution order: the system group must exist, then monitorWallId takes precedence, and
        /// only when it is empty are walls searched for one containing monitorId. With both ids
        /// empty the result is null. Any exception, such as First finding no match, is swallowed
        /// and null is returned.
        /// </summary>
        private async Task<ISerMonitorWall> GetSerenityMonitorWall(string systemId, string monitorWallId, string monitorId = "")
        {
            ISerMonitorWall serMonitorWall = null;

            try
            {
                IList<ISerMonitorWalls> monitorWalls = await Repository.GetMonitorWallsAsync();
                // First throws for an unknown system id; the catch below turns that into a null
                // result.
                IList<ISerMonitorWall> serMonitorWalls = monitorWalls.First(x => x.SystemId == systemId)
                    .MonitorWalls;
                if (serMonitorWalls != null)
                {
                    if (!string.IsNullOrEmpty(monitorWallId))
                    {
                        // An unknown wall id throws here and is caught, so there is no fallback to
                        // the monitorId search.
                        serMonitorWall = serMonitorWalls.First(x => x.Id == monitorWallId);
                    }
                    else if(!string.IsNullOrEmpty(monitorId))
                    {
                        foreach (ISerMonitorWall mWall in serMonitorWalls)
                        {
                            // Each wall's monitors are fetched in turn until a match is found, so
                            // the cost grows with the number of walls before the match.
                            IList<ISerMonitor> monitors = await mWall.GetMonitorsAsync();
                            if (monitors != null)
                            {
                                // The null-conditional lets null entries in the monitor list be
                                // skipped instead of throwing.
                                if (monitors.Any(x => x?.Id == monitorId))
                                {
                                    serMonitorWall = mWall;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignored by design
            }

            return serMonitorWall;
        }

        /// <summary>
        /// Passes monitorId on, so callers may leave monitorWallId empty and still find the wall
        /// through the monitor it contains.
        /// </summary>
        private async Task<ISerMonitor> GetSerenityMonitor(string systemId, string monitorWallId, string monitorId)
        {
            ISerMonitor serMonitor = null;
            ISerMonitorWall serMonitorWall = await GetSerenityMonitorWall(systemId, monitorWallId, monitorId);
            if (serMonitorWall != null)
            {
                IList<ISerMonitor> serMonitors = await serMonitorWall.GetMonitorsAsync();
                // Null when the wall was found but has no monitor with this id.
                serMonitor = serMonitors.FirstOrDefault(x => x.Id == monitorId);
            }

            return serMonitor;
        }

        /// <summary>
        /// Returns an empty string on every failure path, including exceptions. A cell that already
        /// has a source steps to the repository's previous or next numbered source. An empty cell
        /// starts from an end of the numbering: previous picks the highest number and next picks
        /// the lowest. Example: with sources numbered 3, 7 and 12, previous on an empty cell gives
        /// 12 and next gives 3.
        /// </summary>
        public async Task<string> GetPreviousNextDataSourceId(string systemId, string monitorWallId, string monitorId,
            int cellIndex, bool previous)
        {
            string dataSourceId = string.Empty;
            try
            {
                ISerMonitor serMonitor = await GetSerenityMonitor(systemId, monitorWallId, monitorId);
                if (serMonitor != null)
                {
                    // Only the upper bound is checked; a negative cellIndex makes the indexer
                    // throw, and the catch below turns that into an empty result.
                    if (serMonitor.Cells.Count() > cellIndex)
                    {
                        ISerMonitorCell serMonitorCell = serMonitor.Cells[cellIndex];
                        bool includeFolderSecurityInformation = false;
                        if (serMonitorCell.DataSourceId != null)
                        {
                            // Looked up with folder security information excluded, since only the
                            // number is needed.
                            ISerDataSource serDataSource = await Repository.DataSources.GetDataSourceAsync(
                                serMonitorCell.DataSourceId, systemId,
                                includeFolderSecurityInformation);
                            // The same constant is passed to both Find calls, so previous and next
                            // differ only by direction.
                            const int rotationCount = 0;
                            if (serDataSource.Number.HasValue)
                            {
                                ISerDataSource resultDataSource = null;
                                if (previous)
                                {
                                    resultDataSource = Repository.DataSources.FindPreviousDataSource(
                                        serDataSource.Number.Value, rotationCount);
                                }
                                else
                                {
                                    resultDataSource = Repository.DataSources.FindNextDataSource(
                                        serDataSource.Number.Value, rotationCount);
                                }
                                // If the Find call returns null, dereferencing ID throws and the
                                // outer catch yields an empty string.
                                dataSourceId = resultDataSource.ID;
                            }

                            else
                            {
                                Log.Debug("In GetPreviousNextDataSourceId, Unable to find a prev/next dataSource as existing datasource number is not set");
                            }
                        }
                        else
                        {
                            IList<ISerDataSource> dataSources = await Repository.DataSources.GetAllDataSourcesAsync();
                            int? number = null;
                            if (previous)
                            {
                                // Max over nullable ints skips nulls and gives null for an empty
                                // sequence, which leads to the "no numbered datasources" branch.
                                number = dataSources.Where(x => x.Number.HasValue).Select(x => x.Number).Max();
                            }
                            else
                            {
                                number = dataSources.Where(x => x.Number.HasValue).Select(x => x.Number).Min();
                            }
                            if (number.HasValue)
                            {
                                // Picks the first source carrying the chosen number; if several
                                // share it, the earlier one in the list wins.
                                ISerDataSource resultDataSource =
                                    dataSources.First(x => x.Number.HasValue && x.Number.Value == number);
                                dataSourceId = resultDataSource.ID;
                            }
                            else
                            {
                                Log.Debug("In GetPreviousNextDataSourceId, Unable to find a prev/next datasource - no numbered datasources found");
                            }
                        }
                    }
                    else
                    {
                        Log.Debug($"In GetPreviousNextDataSourceId, cellIndex of {cellIndex} is out of range.");
                    }
                }
                else
                {
                    Log.Debug("In GetPreviousNextDataSourceId, unable to find Monitor " + monitorId);
                }
            }
            catch (Exception e)
            {
                Log.Debug("Exception in GetPreviousNextDataSourceId, unable to find prev/next DataSource " + e.Message);
            }
            return dataSourceId;
        }

        /// <summary>
        /// Returns true only when the cell save reports success. Unlike GetPreviousNextDataSourceId
        /// there is no catch here, so repository exceptions reach the caller.
        /// </summary>
        public async Task<bool> PushDataSource(string systemId, string monitorWallId, string monitorId, int cellIndex, string dataSourceId, DateTime? time)
        {
            bool result = false;
            ISerMonitor serMonitor = await GetSerenityMonitor(systemId, monitorWallId, monitorId);
            if (serMonitor != null)
            {
                if (serMonitor.Cells.Count() > cellIndex)
                {
                    ISerMonitorCell serMonitorCell = serMonitor.Cells[cellIndex];

                    // Cells that cannot be edited are skipped with a log entry, and false is
                    // returned.
                    if (serMonitorCell.CanEdit)
                    {
                        serMonitorCell.DataSourceId = dataSourceId;
                        // Resetting the defaults clears Time, so the requested time must be
                        // assigned after this call. Reversing the two lines would always save a
                        // null time.
                        SetDefaultValuesForMonitorCell(serMonitorCell);
                        serMonitorCell.Time = time;
                        ChangeResult changeResult = await serMonitorCell.SaveAsync();
                        result = changeResult.IsSuccess;
                        if (!result)
                        {
                            Log.Debug("In PushDataSource, Unable to save previous/next dataSource");
                        }
                    }
                    else
                    {
                        Log.Debug("In PushDataSource, Unable to edit MonitorCell");
                    }
                }
                else
                {
                    Log.Debug($"In PushDataSource, cellIndex of {cellIndex} is out of range.");
                }
            }
            else
            {
                Log.Debug("In PushDataSource, unable to find Monitor " + monitorId);
            }

            return result;
        }

        /// <summary>
        /// Resets position, zoom-related and crop values to null and speed to 1, so a newly pushed
        /// source does not inherit the previous source's view state.
        /// </summary>
        private void SetDefaultValuesForMonitorCell(ISerMonitorCell serMonitorCell)
        {
            serMonitorCell.Time = null;
            serMonitorCell.X = null;
            serMonitorCell.Y = null;
            serMonitorCell.Z = null;
            serMonitorCell.Speed = 1;
            serMonitorCell.CropHeight = null;
            serMonitorCell.CropWidth = null;
        }

        /// <summary>
        /// Picks the cell to maximize. An explicit overwriteIndex wins. Otherwise the selected cell
        /// is maximized unless it already is, in which case null is sent. Example: selected 2 and
        /// maximized null gives 2; selected 2 and maximized 2 gives null, which toggles back.
        /// </summary>
        public async Task ToggleFullscreenAsync(MonitorModel monitor, int? overwriteIndex)
        {
            if(monitor != null)
            {
                int? maximizedCell = null;

                // background tasks may skip a cell, when toggling fullscreen we will use what the
                // client who user is currently working with has as maximizedCell
                if (overwriteIndex.HasValue)
                {
                    maximizedCell = overwriteIndex;
                }
                else if (monitor.SelectedCell != monitor.MaximizedCell)
                {
                    maximizedCell = monitor.SelectedCell;
                }

                // Local monitors go through the local monitor service; all others are changed on
                // the repository monitor and saved.
                if (_localMonitorService.IsLocalMonitor(monitor.Number))
                {
                    // Brought in line with the local tab before the modify call, so the service
                    // starts from the tab's actual maximized cell.
                    EnsureLocalMonitorSync(monitor);
                    await _localMonitorService.HandleModifyMonitorAsync(null, monitor.Number, null, null, true, maximizedCell);
                }
                else
                {
                    var serMonitor = await Repository.Monitors.GetMonitorByIdAsync(monitor.SystemId, monitor.Id);
                    // The model index is 0-based and the repository's is 1-based: model cell 2 is
                    // saved as 3, while null stays null. SendMonitorMaximizedCellMessage applies
                    // the reverse shift.
                    serMonitor.MaximizedCell = maximizedCell == null ? null : maximizedCell+1;
                    await serMonitor.SaveAsyncIfNeeded();
                }
            }
        }

        /// <summary>
        /// Compares the local tab's maximized cell with the model's. When they differ, it sends the
        /// tab's own value in a message; nothing is sent if no tab exists for the monitor number.
        /// </summary>
        private void EnsureLocalMonitorSync(MonitorModel monitor)
        {
            var localMonitorTab = _localMonitorService.GetTabViewModelForMonitorNumber(monitor.Number) as TabViewModel;
            if (localMonitorTab != null)
            {
                int? localMonTabMaxCell = localMonitorTab.GetMaximizedCellIndex();
                if (localMonTabMaxCell != monitor.MaximizedCell)
                {
                    Messenger.Send(new UpdateMonitorMaximizedCellMessage(localMonitorTab,
                        monitor.Number.Value, localMonitorTab.GetMaximizedCellIndex()));
                }
            }
        }

        /// <summary>
        /// The viewer gets the current layout list and the shared layout command, so every
        /// registered viewer triggers the same ExecuteLayoutSelectedCommand.
        /// </summary>
        public void Register(MonitorViewer monitorViewer)
        {
            _loadedViewers.Add(GetMonitorKey(monitorViewer.Monitor), monitorViewer);
            monitorViewer.Layouts = _tabLayouts;
            monitorViewer.LayoutSelectedCommand = LayoutSelectedCommand;
        }

        /// <summary>
        /// The key is recomputed from the viewer's current Monitor. Removal finds the entry only if
        /// that monitor still has the same system id and monitor id as at registration.
        /// </summary>
        public void Unregister(MonitorViewer monitorViewer, string monitorID)
        {
            
            _loadedViewers.Remove(GetMonitorKey(monitorViewer.Monitor), monitorViewer);
            monitorViewer.Layouts = null;
            monitorViewer.LayoutSelectedCommand = null;
        }

        private string GetMonitorKey(MonitorModel monitor)
        {
            return GetMonitorKey(monitor.SystemId, monitor.Id);
        }

        private string GetMonitorKey(MonitorCellModel monitorCell)
        {
            return GetMonitorKey(monitorCell.SystemId, monitorCell.MonitorId);
        }

        /// <summary>
        /// Example: system "S1" and monitor "M7" give the key "S1_M7".
        /// </summary>
        private string GetMonitorKey(string systemId, string monitorId)
        {
            return systemId + "_" + monitorId;
        }
        #endregion METHODS.PUBLIC

        #region METHODS.PRIVATE
        /// <summary>
        /// Converts the tab definition's layout id to a cell layout and then to a LayoutType before
        /// applying it.
        /// </summary>
        private async Task ExecuteLayoutSelectedCommand(ChangeMonitorLayoutModel request)
        {
            // The as-cast yields null for a definition of another type, and the next line would
            // then throw inside the command.
            var definition = request.TabDefinition as ITabDefinitionModel;
            var cellLayout = definition.LayoutID.ToCellLayout();
            await UpdateLayoutAsync(request.Monitor, cellLayout.ToLayoutType());
        }

        /// <summary>
        /// Follows the same local-or-repository split as ToggleFullscreenAsync; a null monitor does
        /// nothing.
        /// </summary>
        public async Task UpdateLayoutAsync(MonitorModel monitor, LayoutType layoutType)
        {
            if (monitor != null)
            {
                if (_localMonitorService.IsLocalMonitor(monitor.Number))
                {
                    EnsureLocalMonitorSync(monitor);
                    // Only the layout argument is set here; the fullscreen flag is false and no
                    // maximized cell is passed.
                    await _localMonitorService.HandleModifyMonitorAsync(null, monitor.Number, null, layoutType, false, null);
                }
                else
                {
                    var serMonitor = await Repository.Monitors.GetMonitorByIdAsync(monitor.SystemId, monitor.Id);
                    // Converted back to the repository's cell layout form; SaveAsyncIfNeeded
                    // decides whether a write happens.
                    serMonitor.Layout = layoutType.ToCellLayout();
                    await serMonitor.SaveAsyncIfNeeded();
                }
            }
        }
        #endregion METHODS.PRIVATE

        #region METHODS.PUBLIC.KAFKA
        /// <summary>
        /// Removal carries no wall model, only the system and wall ids.
        /// </summary>
        public void OnMonitorWallRemoved(string systemId, string monitorWallId)
        {
            var message = new MonitorWallAddRemoveMessage(false, systemId, monitorWallId, null);
            Messenger.Send(message);
        }

        /// <summary>
        /// The added wall is only announced through the messenger; the _monitorWalls cache is not
        /// updated here.
        /// </summary>
        public void OnMonitorWallAdded(MonitorWallModel monWall)
        {
            var message = new MonitorWallAddRemoveMessage(true, monWall.SystemId, monWall.Id, monWall);
            Messenger.Send(message);
        }

        /// <summary>
        /// For a cached wall, positions are merged on the dispatcher and a positions-changed
        /// message is sent; nothing happens if both position lists are empty. For an unknown wall
        /// id, the list is refreshed and the wall is announced as added.
        /// </summary>
        public void OnMonitorWallUpdated(MonitorWallModifiedModel modifiedInfo)
        {
            MonitorWallModel modifiedMonitorWall = _monitorWalls.FirstOrDefault(x => x.Id == modifiedInfo.MonitorWallId);

            if (modifiedMonitorWall != null)
            {
                if (modifiedInfo.NewMonitorPositions.Count > 0 || modifiedInfo.OriginalMonitorPositions.Count > 0)
                {
                    _dispatcher.Dispatch(() =>
                    {
                        // Positions are matched by MonitorId: an existing entry gets its bounds
                        // updated in place, and an unmatched one is appended.
                        foreach (MonitorPositionModel modPosition in modifiedInfo.NewMonitorPositions)
                        {
                            var foundPosition =
                                modifiedMonitorWall.Positions.FirstOrDefault(x => x.MonitorId == modPosition.MonitorId);
                            if (foundPosition != null)
                            {
                                foundPosition.Left = modPosition.Left;
                                foundPosition.Top = modPosition.Top;
                                foundPosition.Width = modPosition.Width;
                                foundPosition.Height = modPosition.Height;
                            }
                            else
                            {
                                modifiedMonitorWall.Positions.Add(modPosition);
                            }
                        }

                        // Removes monitors that were in the original list but not in the new one.
                        // Example: original {A, B} and new {B, C} update B, add C and remove A.
                        foreach (MonitorPositionModel modPosition in modifiedInfo.OriginalMonitorPositions.Where(x =>
                            !modifiedInfo.NewMonitorPositions.Any(x2 => x2.MonitorId == x.MonitorId)))
                        {
                            modifiedMonitorWall.RemoveMonitorPosition(modPosition.MonitorId);
                        }

                        var message =
                            new MonitorPositionsChangedMessage(modifiedInfo.IsChangeFromMySystem,
                            modifiedInfo.MonitorWallId);
                        // The message carries the wall's merged position collection itself, not
                        // the incoming list.
                        message.CurrentMonitorPositions = modifiedMonitorWall.Positions;
                        Messenger.Send(message);
                    });
                }
            }
            else
            {
                UpdateMonitorWallList(modifiedInfo.MonitorWallId);
            }



        }

        /// <summary>
        /// Replaces the cached wall's selections and builds one message holding every selection
        /// that maps to a known monitor. Selections whose MonitorIndex lies outside the wall's
        /// positions are skipped without logging. An unknown wall triggers a list refresh as in
        /// OnMonitorWallUpdated.
        /// </summary>
        public void OnMonitorWallSelectionsUpdated(MonitorWallSelectionsModifiedModel modifiedInfo)
        {
            MonitorWallModel modifiedMonitorWall = _monitorWalls.FirstOrDefault(x => x.Id == modifiedInfo.MonitorWallId);

            if (modifiedMonitorWall != null)
            {
                modifiedMonitorWall.Selections = modifiedInfo.NewMonitorCellSelections;
                var username = _loginManager.CurrentUser.UPN;

                var monitorCellSelectionChangedMessage = new MonitorCellSelectionChangedMessage(modifiedInfo.IsChangeFromMySystem);

                foreach (var monCellSel in modifiedInfo.NewMonitorCellSelections)
                {
                    // MonitorIndex is used as a 0-based index into the wall's Positions list, so
                    // the bounds check guards the indexer.
                    if ((monCellSel.MonitorIndex >= 0) && (monCellSel.MonitorIndex < modifiedMonitorWall.Positions.Count))
                    {
                        var monPos = modifiedMonitorWall.Positions[monCellSel.MonitorIndex];
                        if (monPos.Monitor != null)
                        {
                            bool selectionMadeByMe = false;
                            // Domain-local users and users who are not MSAUser compare the full
                            // username. MSA users compare only the part before '@'. Example:
                            // "abc@host" becomes "abc". A name without '@' leaves
                            // selectionMadeByMe false.
                            if (_loginManager.CurrentUser.IsDomainLocal || !(_loginManager.CurrentUser is MSAUser))
                            {
                                selectionMadeByMe = string.Equals(username, monCellSel.Username);
                            }
                            else
                            // look at username and see if it contains the IDP FQDN - we need to remove the FQDN (ie we want UPN not OAUTH ID) for comparison
                            {
                                int subIndex = monCellSel.Username.IndexOf('@');
                                if (subIndex >= 0)
                                {
                                    string upn = monCellSel.Username.Remove(subIndex);
                                    selectionMadeByMe = string.Equals(username, upn);
                                }
                            }

                                // Selections by other users are still added, flagged false, so
                                // receivers see every selection and can tell their own.
                                monitorCellSelectionChangedMessage.AddMonitorCellSelection(monPos.MonitorId, monPos.Monitor.Number, monCellSel, selectionMadeByMe);
                        }
                        else
                        {
                            Log.Debug("OnMonitorWallSelectionsUpdated Unknown Monitor in reported Positions of MonitorWall (" + modifiedInfo.MonitorWallId + ").");
                        }
                    }
                }
                // Sent even when no selection qualified, so receivers may get an empty selection
                // message.
                Messenger.Send(monitorCellSelectionChangedMessage);
            }
            else
            {
                UpdateMonitorWallList(modifiedInfo.MonitorWallId);
            }


        }

        /// <summary>
        /// The two flags are checked independently, so one notification can update the layout and
        /// send a maximized-cell message. The layout path runs in the background via RunAsync and
        /// is not awaited.
        /// </summary>
        public void OnMonitorUpdated(MonitorModifiedModel monitorModified)
        {
            if (monitorModified.IsLayoutChanged)
            {
                OnMonitorUpdatedInternal(monitorModified).RunAsync();
            }

            if (monitorModified.IsMaximizedCellChanged)
            {
                SendMonitorMaximizedCellMessage(monitorModified.MonitorId, monitorModified.NewMaximizedCell);
            }
        }

        /// <summary>
        /// Marshals a full wall refresh onto the dispatcher. The wall is announced as added only if
        /// the refreshed list now contains it. As an async void method, its callers cannot await
        /// it.
        /// </summary>
        private async void UpdateMonitorWallList(string monitorWallId)
        {
            await _dispatcher.Dispatch(async () =>
            {
                // It is possible that SystemHealth hasn't updated IxmeriaMonitorWall yet
                IList<MonitorWallModel> monitorWalls = await GetMonitorWalls();
                MonitorWallModel modifiedMonitorWall = monitorWalls.FirstOrDefault(x => x.Id == monitorWallId);
                if (modifiedMonitorWall != null)
                {
                    OnMonitorWallAdded(modifiedMonitorWall);
                }
            });
        }

        /// <summary>
        /// Converts the 1-based remote cell number to the 0-based model index: 3 becomes 2, and
        /// null stays null. An empty monitor id sends nothing.
        /// </summary>
        private void SendMonitorMaximizedCellMessage(string monitorId, int? cellNumber)
        {
            if (!monitorId.IsNullOrEmpty())
            {
                int? maximizedCell = null;
                if (cellNumber.HasValue)
                {
                    maximizedCell = cellNumber.Value - 1;
                }

                Messenger.Send(new MonitorMaximizedCellChangedMessage(monitorId, maximizedCell));
            }
        }

        /// <summary>
        /// The repository read happens before dispatching, and the viewer updates run on the
        /// dispatcher.
        /// </summary>
        private async Task OnMonitorUpdatedInternal(MonitorModifiedModel monitorModified)
        {
            ISerMonitor serMonitor = await Repository.Monitors.GetMonitorByIdAsync(monitorModified.SystemId, monitorModified.MonitorId);

            _dispatcher.Dispatch(() =>
            {
                MonitorUpdatedDispatched(monitorModified, serMonitor);
            });
        }

        /// <summary>
        /// The ToList snapshot lets viewers register or unregister during the loop without breaking
        /// enumeration. Each viewer with a monitor gets its own freshly built model, and viewers
        /// without one are skipped. The message is sent even when no viewer matched.
        /// </summary>
        private void MonitorUpdatedDispatched(MonitorModifiedModel monitorModified,ISerMonitor serMonitor)
        {
            foreach (MonitorViewer monitorViewer in _loadedViewers.Find(GetMonitorKey(monitorModified.SystemId, monitorModified.MonitorId)).ToList())
            {
                if (monitorViewer.Monitor != null)
                {
                    MonitorModel monitor = serMonitor.ToMonitorModel();
                    PopulateCellLayouts(monitor);

                    monitorViewer.Monitor = monitor;
                }
            }

            Messenger.Send(new MonitorUpdatedMessage(monitorModified));
        }

        /// <summary>
        /// Data source models are filled by a background task that is not awaited, so cells may get
        /// their DataSourceModel after this method returns. Cell layouts are set synchronously from
        /// the layout matching the monitor's Layout string.
        /// </summary>
        public void PopulateCellLayouts(MonitorModel monitor)
        {
            Task.Run(() => PopulateDataSourceModels(monitor));

            if (Enum.TryParse<LayoutType>(monitor.Layout, out var layoutType))
            {
                var layout = _layoutManager.GetLayoutByEnum(layoutType);
                if (layout != null)
                {
                    foreach (MonitorCellModel monitorCell in monitor.Cells)
                    {
                        // Cells whose index falls outside the layout's cell list keep their
                        // previous CellLayout.
                        if (monitorCell.Index >= 0 && monitorCell.Index <= layout.Cells.Count - 1)
                        {
                            monitorCell.CellLayout = layout.Cells[monitorCell.Index].ToCellLayoutModel();
                        }
                    }
                }
                else
                {
                    Log.Debug($"GetLayoutByEnum({monitor.Layout}) returned null.");
                }
            }
            else
            {
                Log.Debug($"Error parsing {monitor.Layout} to LayoutType.");
            }
        }

        /// <summary>
        /// Returns at once; the cell update and its data source lookup happen later on the
        /// dispatcher.
        /// </summary>
        public void OnMonitorCellUpdated(MonitorCellModifiedModel monitorCellModifiedModel)
        {
            _dispatcher.Dispatch(() => MonitorCellUpdatedDispatched(monitorCellModifiedModel));
        }

        /// <summary>
        /// The notification's Index is 1-based: index 1 maps to Cells[0]. Indexes below 1 or above
        /// the cell count are ignored for that viewer.
        /// </summary>
        private async Task MonitorCellUpdatedDispatched(MonitorCellModifiedModel monitorCellModifiedModel)
        {
            foreach (MonitorViewer monitorViewer in _loadedViewers.Find(GetMonitorKey(monitorCellModifiedModel.SystemId, monitorCellModifiedModel.MonitorId)).ToList())
            {
                MonitorModel monitor = monitorViewer?.Monitor;

                if (monitor != null && monitorCellModifiedModel.Index >= 1 &&
                    monitorCellModifiedModel.Index <= monitor.Cells.Count)
                {
                    MonitorCellModel monitorCell = monitor.Cells[monitorCellModifiedModel.Index - 1];
                    UpdateMonitorCellData(monitorCellModifiedModel, monitorCell);
                    // The data source model is rebuilt before NotifyCellsUpdated, so listeners see
                    // the new source details.
                    await PopulateDataSourceModel(monitorCell);
                    monitor.NotifyCellsUpdated();
                    // The input-mode message is sent only when the cell's data source actually
                    // changed, not for speed, time or position edits.
                    if(monitorCellModifiedModel.OriginalDataSourceId != monitorCellModifiedModel.NewDataSourceId)
                    {
                        Messenger.Send(new SelectedCellInputModeChangedMessage());
                    }
                }
            }
        }

        /// <summary>
        /// A field is overwritten only when the notification's original and new values differ;
        /// otherwise the cell keeps its current value. Position and crop fields are applied only
        /// when the change is not flagged as coming from this client, so local values stand for
        /// this client's own changes.
        /// </summary>
        private  void UpdateMonitorCellData(MonitorCellModifiedModel monitorCellModifiedModel, MonitorCellModel monitorCell)
        {
            monitorCell.DataSourceId = GetValueIfModified(monitorCellModifiedModel.OriginalDataSourceId, monitorCellModifiedModel.NewDataSourceId, monitorCell.DataSourceId);
            monitorCell.Speed = GetValueIfModified(monitorCellModifiedModel.OriginalSpeed, monitorCellModifiedModel.NewSpeed, monitorCell.Speed);
            monitorCell.Time = GetValueIfModified(monitorCellModifiedModel.OriginalTime, monitorCellModifiedModel.NewTime, monitorCell.Time);
            monitorCell.TimeAnchor = GetValueIfModified(monitorCellModifiedModel.OriginalTimeAnchor,
                monitorCellModifiedModel.NewTimeAnchor, monitorCell.TimeAnchor);
            if (!monitorCellModifiedModel.IsFromThisClient)
            {
                monitorCell.X = GetValueIfModified(monitorCellModifiedModel.OriginalX, monitorCellModifiedModel.NewX, monitorCell.X);
                monitorCell.Y = GetValueIfModified(monitorCellModifiedModel.OriginalY, monitorCellModifiedModel.NewY, monitorCell.Y);
                monitorCell.Z = GetValueIfModified(monitorCellModifiedModel.OriginalZ, monitorCellModifiedModel.NewZ, monitorCell.Z);
                monitorCell.CropHeight = GetValueIfModified(monitorCellModifiedModel.OriginalCropHeight,
                    monitorCellModifiedModel.NewCropHeight, monitorCell.CropHeight);
                monitorCell.CropWidth = GetValueIfModified(monitorCellModifiedModel.OriginalCropWidth,
                    monitorCellModifiedModel.NewCropWidth, monitorCell.CropWidth);
            }
        }

        /// <summary>
        /// Example: original 1 and new 2 give 2; original 2 and new 2 return the cell's current
        /// value. The static Equals also compares nulls without throwing.
        /// </summary>
        private T GetValueIfModified<T>(T originalValue, T newValue, T defaultValue)
        {
            return !Equals(originalValue, newValue) ? newValue : defaultValue;
        }

        /// <summary>
        /// A null monitor or null cell list completes immediately without any lookup.
        /// </summary>
        private async Task PopulateDataSourceModels(MonitorModel monitor)
        {
            await (monitor?.Cells?.ToList()?.ParallelForEachAsync(PopulateDataSourceModel) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Replaces the cell's DataSourceModel whether or not a source is set.
        /// </summary>
        private async Task PopulateDataSourceModel(MonitorCellModel monitorCell)
        {
            ISerDataSource dsDefinition = null;
            if(!string.IsNullOrEmpty(monitorCell?.DataSourceId))
            {
                // Cells with no source still get an IxmeriaDataSourceModel built from a null
                // definition.
                dsDefinition = await Repository?.DataSources.GetDataSourceAsync(monitorCell.DataSourceId, false);
            }

            // A cell with no source id gets a model built from a null definition.
            DataSourceModel dsModel = new IxmeriaDataSourceModel(dsDefinition);

            monitorCell.DataSourceModel = dsModel;
        }
        #endregion METHODS.PUBLIC.KAFKA
    }
}
