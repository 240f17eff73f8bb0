/*
 * Maps monitor numbers from the configuration repository to the visible tab windows whose screen
 * bounds lie inside each monitor's rectangle, and from there to tab containers and selected tab
 * view models. Lookups run through the injected dispatcher, and UpdateMonitorInternalAsync also
 * waits on the AsyncGate given to Initialize, so Initialize must run before any update because
 * _gate and _lockTimeout are only set there. Layout and maximized-cell changes are applied on the
 * dispatcher once the selected tab has finished loading. AcceptMonitorCellModification asks the
 * user, per monitor, whether incoming video may change a cell. Concurrent requests for the same
 * monitor share one dialog, and the user can choose to save an accept-all setting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Login.Services;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.UI.Monitors
{
    /// <inheritdoc />
    public class LocalMonitorServiceNormalModeComponent : ILocalMonitorServiceComponent
    {
        #region Private Members
        private readonly IMessenger _messenger;
        private readonly IConfigurationFileService _configFileService;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IMonitorConfigRepository _monitorConfigRepo;
        private readonly IGlobalWindowManager _windowManager;
        /// <summary>
        /// Holds one entry per monitor whose confirmation dialog is open; later callers for the
        /// same monitor wait on that entry's Lock instead of opening a second dialog.
        /// </summary>
        private readonly ConcurrentDictionary<int?, AcceptMonitorCellModificationDialog> _pendingConfirmations = new ConcurrentDictionary<int?, AcceptMonitorCellModificationDialog>();
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Set only by Initialize; UpdateMonitorInternalAsync waits for it to open and reopens it
        /// when done.
        /// </summary>
        private AsyncGate _gate;
        private TimeSpan _lockTimeout;
        #endregion Private Members

        #region Constructors
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="workspaceManager"></param>
        /// <param name="configFileService"></param>
        /// <param name="messenger"></param>
        /// <param name="monitorConfigRepo"></param>
        /// <param name="windowManager"></param>
        /// <param name="dispatcher"></param>
        public LocalMonitorServiceNormalModeComponent(IWorkspaceManager workspaceManager, IConfigurationFileService configFileService, IMessenger messenger, IMonitorConfigRepository monitorConfigRepo, IGlobalWindowManager windowManager, IDispatcher dispatcher)
        {
            _workspaceManager = workspaceManager;
            _configFileService = configFileService;
            _messenger = messenger;
            _monitorConfigRepo = monitorConfigRepo;
            _windowManager = windowManager;
            _dispatcher = dispatcher;
        }
        #endregion Constructors

        #region ILocalMonitorServiceComponent Implementation
        /// <inheritdoc />
        public void Initialize(AsyncGate gate, TimeSpan lockTimeout)
        {
            _gate = gate;
            _lockTimeout = lockTimeout;
        }

        /// <inheritdoc />
        public async Task<bool> UpdateMonitorInternalAsync(int monitorNumber, LayoutType? cellLayout,
            bool maximizedCellChanged, int? maximizedCell)
        {
            try
            {
                // Waits up to _lockTimeout; a TimeoutException leaves before the inner try, so
                // this call does not reopen the gate and returns false from the outer catch.
                await _gate.WaitForGateToOpen(_lockTimeout);
                bool success = true;
                Trace.WriteLine("Update monitor internal.");

                try
                {
                    // The whole update runs on the dispatcher so view model access happens there;
                    // awaiting it keeps the gate closed until the layout and maximize steps have
                    // finished.
                    await _dispatcher.Dispatch(async () =>
                    {
                        var container = GetTabContainerViewModelForMonitorNumber(monitorNumber);
                        TabViewModelBase tabViewModel = container?.SelectedTabViewModel;
                        // Nothing to do when the monitor has no container or selected tab, or when
                        // the container holds the selected cell and the tab is in single full
                        // display; returning here still counts as success.
                        if (tabViewModel == null || container.ContainsSelectedCell && tabViewModel.GetCellLayout() == CellLayout.SingleFullDisplay)
                        {
                            return;
                        }
                        // If the current tab view model is loading, wait for it to complete before attempting to change layout.
                        await tabViewModel.LoadingTask;
                        // The layout is only changed when one was requested and differs from the
                        // current one.
                        if (cellLayout.HasValue && !tabViewModel.DoesCurrentLayoutMatch(cellLayout.Value))
                        {
                            Trace.WriteLine($"Try set CurrentLayout to {cellLayout.Value}");
                            tabViewModel.ChangeLayout(cellLayout.Value, true);
                        }

                        // Maximize handling applies only to concrete TabViewModel tabs, and only
                        // when the caller flagged a change.
                        if (maximizedCellChanged && tabViewModel is TabViewModel tabViewModel1)
                        {
                            int? currentIndex = tabViewModel1.GetMaximizedCellIndex();
                            if (currentIndex != maximizedCell)
                            {
                                // A null request falls back to the currently maximized index:
                                // current 2, requested null runs cell 2's MaximizeCellCommand;
                                // current null, requested 3 runs cell 3's. Both null never gets
                                // here because the values compare equal.
                                int indexToMaximize = maximizedCell ?? currentIndex.Value;
                                tabViewModel1.GetCellByIndex(indexToMaximize)?.MaximizeCellCommand.Execute(null);
                            }
                        }
                    });
                }
                catch (NotImplementedException ex)
                {
                    // NotImplementedException and InvalidOperationException from the dispatched
                    // work are logged and reported as false; other exceptions propagate after the
                    // finally reopens the gate.
                    Log.DebugException(ex);
                    success = false;
                }
                catch (InvalidOperationException ex)
                {
                    Log.DebugException(ex);
                    success = false;
                }
                finally
                {
                    _gate.OpenGate();
                }
                return success;
            }
            catch (TimeoutException ex)
            {
                Log.DebugException(ex); //this can throw up when we are changing users, the monitor service is notified at the same time as the sesion manager
                return false;
            }
        }

        /// <inheritdoc />
        public TabViewModelBase GetTabViewModelForMonitorNumber(int? monitorNumber)
        {
            // The result is null when no visible window lies inside the monitor or the chosen
            // container has no selected tab.
            return _dispatcher.Dispatch(() =>
            {
                return GetTabContainerViewModelForMonitorNumber(monitorNumber)?.SelectedTabViewModel;
            });
        }

        /// <inheritdoc />
        public TabWindow GetWindow(MonitorConfig monitorConfig)
        {
            TabWindow result = null;

            if (monitorConfig == null)
            {
                return result;
            }

            // Returns the first visible TabWindow whose bounds lie entirely inside the monitor
            // rectangle; unlike GetTabContainerViewModelForMonitorNumber it ignores z-order and
            // the selected cell.
            Rect monRect = LocalMonitorService.GetRectForMonitor(monitorConfig);

            var tabWindows = _windowManager.GetOpenedWindows<TabWindow>();
            foreach (var tabWindow in tabWindows)
            {
                if (!tabWindow.IsVisible)
                {
                    continue;
                }
                // Uses the bounds of the screen the window is on and falls back to the window's
                // own rectangle when no screen is found.
                Rect windowRect = tabWindow.GetScreen().Screen?.Bounds.ToRect() ??
                                  WindowExtensions.GetWindowRect(tabWindow);
                if (monRect.Contains(windowRect))
                {
                    result = tabWindow;
                    break;
                }
            }
            return result;
        }

        /// <inheritdoc />
        public TabContainerViewModelBase GetTabContainerViewModelForMonitorNumber(int? monitorNumber)
        {
            return _dispatcher.Dispatch(() =>
            {
                TabContainerViewModelBase tabContainerViewModel = null;
                // Unknown monitor numbers skip the search and yield null.
                if (_monitorConfigRepo.MonitorConfigCollection.Any(mc => mc.MonitorNumber == monitorNumber))
                {
                    Rect rect = LocalMonitorService.GetRectForMonitor(_monitorConfigRepo.MonitorConfigCollection.FirstOrDefault(mc =>
                        mc.MonitorNumber == monitorNumber));

                    // Visible windows inside the monitor rectangle, keyed by their z-index from
                    // the window manager.
                    var zIndexWindowsDict = new Dictionary<int, TabWindow>();
                    var tabWindows = _windowManager.GetOpenedWindows<TabWindow>();

                    foreach (var tabWindow in tabWindows)
                    {
                        if (!tabWindow.IsVisible)
                        {
                            continue;
                        }
                        Rect windowRect = tabWindow.GetScreen().Screen?.Bounds.ToRect() ??
                                          WindowExtensions.GetWindowRect(tabWindow);
                        if (rect.Contains(windowRect))
                        {
                            int zIndex = _windowManager.GetZIndex(tabWindow);
                            zIndexWindowsDict.Add(zIndex, tabWindow);
                        }
                    }


                    // Priority: a container holding the selected cell wins; otherwise the topmost
                    // window. Example: windows with z-index 3 and 7, neither holding the selected
                    // cell, give the container of the z-index 7 window.
                    if (zIndexWindowsDict.Count > 0)
                    {
                        // If one of the windows contains the selected cell, return that one
                        foreach (TabWindow tw in zIndexWindowsDict.Values)
                        {
                            TabContainerViewModelBase tcvm = tw.GetTabContainerViewModel();
                            if (tcvm?.ContainsSelectedCell == true)
                            {
                                tabContainerViewModel = tcvm;
                                break;
                            }
                        }

                        // Otherwise find the topmost window and return it
                        if (tabContainerViewModel == null)
                        {
                            // Keys is non-empty here because Count > 0, so Max has a value to
                            // return.
                            int? maxZindex = zIndexWindowsDict.Keys?.Max();
                            if (maxZindex.HasValue)
                            {
                                tabContainerViewModel =
                                    zIndexWindowsDict[maxZindex.Value]?.GetTabContainerViewModel();
                            }
                        }
                    }
                }

                return tabContainerViewModel;
            });
        }

        /// <inheritdoc />
        public MonitorConfig GetMonitorConfigForTabViewModel(TabViewModelBase tabViewModel)
        {
            MonitorConfig monitorConfig = null;
            try
            {
                // Finds the monitor containing the tab's parent window and keeps it only if this
                // tab is the one currently chosen for that monitor; any exception is logged and
                // null is returned.
                _dispatcher.Dispatch(() =>
                {
                    var parentWindow = _windowManager.GetParentWindowOrNull(tabViewModel);
                    MonitorConfig mc = GetMonitorConfigContainingWindow(parentWindow);
                    if (mc != null)
                    {
                        // A tab on the monitor that GetTabViewModelForMonitorNumber does not pick
                        // (selected-cell container first, else topmost) does not match, so null is
                        // returned for it.
                        TabViewModelBase vm = GetTabViewModelForMonitorNumber(mc.MonitorNumber);
                        if (tabViewModel == vm)
                        {
                            monitorConfig = mc;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Log.DebugException("Threw while attempting to GetMonitorConfigForTabViewModel on the main thread", e);
            }
            return monitorConfig;
        }

        /// <inheritdoc />
        public MonitorConfig GetMonitorConfigContainingWindow(Window window)
        {
            if (window != null)
            {
                // Monitors are checked in repository order; the first whose rectangle fully
                // contains the window's screen bounds is returned.
                Rect parentWindowRect = window.GetScreen()?.Bounds.ToRect() ?? window.GetWindowRect();
                foreach (MonitorConfig mc in _monitorConfigRepo.MonitorConfigCollection)
                {
                    if (LocalMonitorService.GetRectForMonitor(mc).Contains(parentWindowRect))
                    {
                        return mc;
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        public List<int?> GetMonitorNumbers()
        {
            // Monitors without a number are left out; the order follows the repository.
            return _monitorConfigRepo.MonitorConfigCollection.Where(mc => mc.MonitorNumber.HasValue)
                .Select(mc => mc.MonitorNumber).ToList();
        }

        /// <inheritdoc />
        public async Task<bool> AcceptMonitorCellModification(int? monitorNumber)
        {
            var monitorConfig = _monitorConfigRepo.MonitorConfigCollection.FirstOrDefault(mc => mc.MonitorNumber == monitorNumber);
            // Requests are auto-accepted in shared display mode or when the monitor's
            // AcceptAllIncomingVideo is set; an unknown monitor number is not auto-accepted
            // outside shared display mode.
            if (_windowManager.IsSharedDisplayMode || (monitorConfig?.AcceptAllIncomingVideo ?? false))
            {
                return true;
            }

            bool result = false;

            // A dialog for this monitor is already open: refresh its text, then wait on its Lock,
            // which the first caller holds until the dialog closes, and reuse its DialogResult. A
            // null result counts as a denial.
            if (_pendingConfirmations.TryGetValue(monitorNumber, out var confirmationModel))
            {
                confirmationModel.IncCount();
                await confirmationModel.Lock.WaitAsync();
                try
                {
                    result = confirmationModel.DialogResult ?? false;
                }
                finally
                {
                    confirmationModel.Lock.Release();
                }
            }
            else
            {
                // The first caller takes the new dialog's Lock before registering it, so any
                // caller that finds the entry blocks until the answer is known.
                confirmationModel = new AcceptMonitorCellModificationDialog(monitorNumber);
                await confirmationModel.Lock.WaitAsync();
                try
                {
                    _pendingConfirmations.AddOrUpdate(monitorNumber, confirmationModel);

                    try
                    {
                        // The dialog is owned by the window on this monitor, or by no window when
                        // GetWindow finds none; a null result counts as a denial.
                        result = _windowManager.ShowConfirmationDialog(confirmationModel, GetWindow(monitorConfig)) ?? false;

                        // Once saved, later calls for this monitor return true at the top without
                        // showing a dialog.
                        if (confirmationModel.DoNotShowThisWarning && monitorConfig != null)
                        {
                            // Save to config val.
                            monitorConfig.AcceptAllIncomingVideo = true;
                            _monitorConfigRepo.Save(false);
                        }
                    }
                    finally
                    {
                        // The entry is removed before Lock is released, so a request arriving
                        // after this answer opens a fresh dialog; callers already waiting still
                        // hold the reference and read the result.
                        _pendingConfirmations.TryRemove(monitorNumber, out var _);
                    }
                }
                finally
                {
                    confirmationModel.Lock.Release();
                }
            }

            return result;
        }

        /// <summary>
        /// Confirmation dialog view model carrying a SemaphoreSlim(1) that hands the user's answer
        /// from the caller showing the dialog to callers waiting for the same monitor.
        /// </summary>
        private class AcceptMonitorCellModificationDialog : ConfirmationDialogViewModel
        {
            private int _count;
            private readonly int? _monitorNumber;

            public SemaphoreSlim Lock { get; } = new SemaphoreSlim(1);

            public AcceptMonitorCellModificationDialog(int? monitorNumber) : base(
                PhoenixStrings.AcceptIncomingDataSourceTitle,
                string.Format(PhoenixStrings.AcceptIncomingDataSourceText, monitorNumber),
                null,
                nameof(AcceptMonitorCellModificationDialog),
                PhoenixStrings.MonitorAutoAcceptRemoteRequests,
                new DialogButtonCancel(PhoenixStrings.DenyButtontext),
                new DialogButtonDefault(PhoenixStrings.AcceptButtonText))
            {
                _monitorNumber = monitorNumber;
            }

            /// <summary>
            /// Called once for each extra request on the same monitor; rebuilds DialogText from the
            /// same format string and monitor number.
            /// </summary>
            internal void IncCount()
            {
                _count++;
                DialogText = string.Format(PhoenixStrings.AcceptIncomingDataSourceText, _monitorNumber);
            }
        }
        #endregion ILocalMonitorServiceComponent Implementation
    }
}
