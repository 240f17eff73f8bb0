/*
 * Base for tab view models. It holds the tab environment, builds capabilities and the close
 * command at construction, and coordinates loading through a cancellation gate and a task
 * completion source. LoadTabAsync and ReloadTabAsync each wait for the gate and run the subclass's
 * internal step. A finally block then reopens the gate, marks loading finished and completes
 * LoadingTask, so waiters are released even on failure or cancellation. TabWindowClosed cancels
 * the gate and Cleanup disposes it, while the Open*Internal helpers add new tabs to the enclosing
 * window's container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.ViewModel
{
    public abstract class TabViewModelBase : SeViewModelBase, ICustomTabControlViewModel
    {
        protected readonly TabEnvironment _tabEnvironment;
        private bool _isFinishedLoading;
        private ITabDefinitionModel _savedDefinition;
        private TabModeViewModel _tabModeViewModel;
        /// <summary>
        /// Completed at the end of each load or reload. It is replaced only when a new load starts
        /// after the previous one finished, so LoadingTask awaiters see the next cycle.
        /// </summary>
        private TaskCompletionSource<Unit> _loadingTaskCompletionSource = new TaskCompletionSource<Unit>();
        /// <summary>
        /// Load and reload wait on this gate with a 10-second limit, and TabWindowClosed cancels
        /// it.
        /// </summary>
        protected CancellationGate _gate = new CancellationGate(true);
        /// <summary>
        /// Created after a successful load when the window view model is found. UnloadTabAsync
        /// unregisters its handler.
        /// </summary>
        private PropertyObserver<TabContainerViewModelBase> _tcvmbObserver;

        protected TabViewModelBase(TabEnvironment tabEnvironment, ViewModelContext viewModelContext = null)
            : base(viewModelContext: viewModelContext)
        {
            _tabEnvironment = tabEnvironment;
            // Called from this base constructor, so overrides run before the derived constructor's
            // body has set its own fields.
            Capabilities = InitializeCapabilities();
            // The can-execute check turns false once a close has been requested.
            TabCloseCommand = new RelayCommand(ExecuteTabCloseCommand, () => !_isClosing);

            // OnApplicationExit runs when an application exit message is sent; the default
            // override does nothing.
            _tabEnvironment.Messenger.Register<ApplicationExitMessage>(this, true, OnApplicationExit);
        }

        public virtual bool HasPlugin { get; set; }
        public virtual bool HasAudio { get; }
        public abstract string DisplayName { get; }
        public TabCapabilities Capabilities { get; }

        public bool IsSharedDisplayMode => _tabEnvironment.GlobalWindowManager.IsSharedDisplayMode;

        /// <summary>
        /// The title bar is hidden only when the configuration sets SharedModeShowTitleBar to
        /// false. A null setting counts as true, so the bar is shown.
        /// </summary>
        public bool ShouldHideTitleBar => !(_tabEnvironment.LoginManager.ConfigurationModel
            .SharedModeShowTitleBar ?? true);

        public RelayCommand TabCloseCommand { get; private set; }

        public Guid TabViewModelId { get; set; }

        public bool IsFinishedLoading
        {
            get => _isFinishedLoading;
            // Raises change notification on every set, even when the value is unchanged.
            set
            {
                _isFinishedLoading = value;
                NotifyPropertyChanged();
            }
        }

        public TabModeViewModel TabModeViewModel
        {
            get => _tabModeViewModel;
            protected set
            {
                var old = _tabModeViewModel;
                // Only a real change cleans up the previous mode view model (unless it is already
                // cleaned up) and calls OnTabModeViewModelChanged. Setting the same instance again
                // does nothing.
                if (Set(ref _tabModeViewModel, value))
                {
                    if (old != null && !old.IsCleanedUp)
                    {
                        old.Cleanup();
                    }

                    OnTabModeViewModelChanged();
                }
            }
        }

        protected virtual void OnTabModeViewModelChanged()
        {
        }

        protected virtual void OnApplicationExit(ApplicationExitMessage obj)
        {
        }

        protected abstract TabCapabilities InitializeCapabilities();

        public ITabDefinitionModel SavedDefinition
        {
            get => _savedDefinition;
            set
            {
                if (Set(ref _savedDefinition, value))
                {
                    SavedDefinitionChanged();
                }
            }
        }

        public abstract ITabDefinitionModel TabDefinition { get; set; }
        public abstract bool HasSelectedCell { get; }
        public abstract void DisplayCellOperationException(Exception ex);

        /// <summary>
        /// Returns the TaskCompletionSource Task for _loadingTaskCompletionSource
        /// </summary>
        public Task LoadingTask => _loadingTaskCompletionSource.Task;

        /// <summary>
        /// Looks up the tab's window through the workspace manager in two steps. It returns the
        /// element's DataContext as a TabWindowViewModel, or null if the element is null or has
        /// another kind of data context.
        /// </summary>
        protected TabWindowViewModel GetTabWindowViewModel()
        {
            var window = _tabEnvironment.WorkspaceManager.GetWindow(TabDefinition.Tab);
            var windowGuid = _tabEnvironment.WorkspaceManager.GetWindow(window);
            return ((FrameworkElement)windowGuid)?.DataContext as TabWindowViewModel;
        }

        public async Task LoadTabAsync()
        {
            IsFinishedLoading = false;

            // If the previous load is still pending, no new source is made, and this load
            // completes the same task.
            if (HasLoadingTaskFinished())
            {
                //Re-create the loading task after everything is finish loading
                _loadingTaskCompletionSource = new TaskCompletionSource<Unit>();
            }

            CancellationToken cancellationToken;
            try
            {
                // If waiting throws, for example when the 10-second limit passes, the method
                // returns before the finally block, leaving IsFinishedLoading false and
                // LoadingTask pending.
                cancellationToken = await _gate.WaitForGateToOpen(TimeSpan.FromSeconds(10), false);
            }
            catch (Exception ex)
            {
                return;
            }

            try
            {
                await LoadTabAsyncInternal(cancellationToken);
                // Stops here if the gate was cancelled while the subclass was loading, which skips
                // the observer setup.
                cancellationToken.ThrowIfCancellationRequested();
                var tabWindowViewModel = GetTabWindowViewModel();
                if (tabWindowViewModel != null)
                {
                    // Sends a layout update each time the window container's ContainsSelectedCell
                    // changes.
                    _tcvmbObserver =
                        new PropertyObserver<TabContainerViewModelBase>(tabWindowViewModel.TabCVM)
                            .RegisterHandler(tcvmb => tcvmb.ContainsSelectedCell, (tcvmb) =>
                            {
                                _tabEnvironment.Messenger.Send(new UpdateMonitorsLayoutMessage());
                            });
                }

            }
            catch (OperationCanceledException)
            {
                Log.Debug("Tab loading cancelled " + TabDefinition.Name);
            }
            finally
            {
                // Runs on success, on cancellation and on any other exception, so the gate reopens
                // and LoadingTask waiters are released. A non-cancellation exception still
                // propagates after this block.
                _gate.OpenGate();
                IsFinishedLoading = true;
                _loadingTaskCompletionSource.TrySetResult(Unit.Default);
                _tabEnvironment.Messenger.Send(new UpdateMonitorsLayoutMessage());
                TabDefinition.IsRemoteControlled = false;
            }
        }

        public async Task ReloadTabAsync()
        {
            Log.Debug(DisplayName);
            IsFinishedLoading = false;

            if (HasLoadingTaskFinished())
            {
                _loadingTaskCompletionSource = new TaskCompletionSource<Unit>();
            }

            try
            {
                // Uses the same gate and 10-second wait as LoadTabAsync, and likewise returns
                // early with LoadingTask pending if waiting throws.
                await _gate.WaitForGateToOpen(TimeSpan.FromSeconds(10), false);

            }
            catch (Exception ex)
            {
                return;
            }

            try
            {
                // No exception is caught here. The finally block still reopens the gate and
                // completes LoadingTask, then calls OnTabReloaded on the mode view model if one is
                // set.
                await ReloadTabAsyncInternal();

            }
            finally
            {
                _gate.OpenGate();
                IsFinishedLoading = true;
                _loadingTaskCompletionSource.TrySetResult(Unit.Default);
                TabModeViewModel?.OnTabReloaded();
            }
        }

        protected abstract Task LoadTabAsyncInternal(CancellationToken cancellationToken);
        protected abstract Task ReloadTabAsyncInternal();

        public virtual Task UnloadTabAsync()
        {
            _tcvmbObserver?.UnregisterHandler(tcvmb => tcvmb.ContainsSelectedCell);
            return Task.CompletedTask;
        }

        public void TabWindowClosed()
        {
            try
            {
                // If Cleanup has already disposed the gate, the resulting ObjectDisposedException
                // is caught and logged.
                _gate.Cancel();
            }
            catch (ObjectDisposedException ex)
            {
                Log.Debug("Tab closed more than once.");
            }
        }

        private bool _isClosing;
        private void ExecuteTabCloseCommand()
        {
            // Set before the close request so the command's can-execute check reports false from
            // then on; nothing here resets it.
            _isClosing = true;
            _tabEnvironment.Messenger.Send(new ActiveWorkspaceIsDirtyMessage());
            Log.Debug(DisplayName);
            _tabEnvironment.ShutdownManager.RequestClose(this);
        }

        #region Open Data Source
        /// <summary>
        /// IsCompleted is already true for completed, faulted and cancelled tasks, so this is true
        /// once the task has ended in any way.
        /// </summary>
        private bool HasLoadingTaskFinished()
        {
            var task = _loadingTaskCompletionSource.Task;

            return task.IsCanceled || task.IsCompleted || task.IsCanceled;
        }

        /// <summary>
        /// Returns at once on a null or empty list. Example: with 10 sources and 4 cells, 10 % 4 =
        /// 2 leftover sources go into one tab first, then 10 / 4 = 2 tabs of 4 each are added. A
        /// layout with no cells makes the modulo throw DivideByZeroException.
        /// </summary>
        protected void OpenItemsInternal(List<IDataSourceStartInfo> launchContents, bool isSelected, ISerCellGridDefinition newTabLayout)
        {
            //Do not need to open anything --> return
            if (launchContents == null || launchContents.Count == 0)
            {
                return;
            }
            var windowVM = GetTabWindowViewModel();
            int cellCount = newTabLayout.Cells.Count;
            var totalCameras = launchContents.Count;

            var leftOverCameras = totalCameras % cellCount;

            //Since each AddTab call in open items builds from the front need to reverse order so that cameras are in correct order
            launchContents.Reverse();
            //if the leftoverCameras > 0 then it will not fit into any of the camera count combinations, thus adding it to the tab's front layout
            if (leftOverCameras > 0)
            {
                var leftOverSources = launchContents.Take(leftOverCameras);

                windowVM.TabCVM.AddTab(leftOverSources, newTabLayout, isSelected);
                launchContents.RemoveAll(dataSourceVm => leftOverSources.Contains(dataSourceVm));
            }

            var numberOfTabs = totalCameras / cellCount;

            for (int tabCount = 0; tabCount < numberOfTabs; tabCount++)
            {
                // Each pass takes the next cellCount entries of the list.
                var startInfos = launchContents.Skip(cellCount * tabCount).Take(cellCount);

                windowVM.TabCVM.AddTab(startInfos, newTabLayout, isSelected);
            }
        }

        protected void OpenPluginInternal(IPluginStartInfo plugin, bool isSelected, ISerCellGridDefinition newTabLayout)
        {
            // A null plugin opens nothing.
            if (plugin == null)
                return;

            var windowVm = GetTabWindowViewModel();
            windowVm.TabCVM.AddTab(plugin, newTabLayout, isSelected);
        }
        protected void OpenMapInternal(MapDrawingModel mapModel, bool isSelected, ISerCellGridDefinition newTabLayout)
        {
            var windowVM = GetTabWindowViewModel();
            windowVM.TabCVM.AddTab(mapModel, newTabLayout, isSelected);
        }

        public abstract void OpenItems(List<IDataSourceStartInfo> items, bool isSelected = false);

        public abstract void OpenItemsInNewTab(ISerCellGridDefinition layout, List<IDataSourceStartInfo> items, bool isSelected = false);

        public abstract void OpenPlugin(IPluginStartInfo plugin, bool isSelected = false);
        public abstract void OpenMap(MapDrawingModel mapModel, bool isSelected = false, bool forceOneUpLayout = false);

        #endregion

        //Something was saved, notify TabModes. 
        public abstract void OnSaved();
        public abstract void SavedDefinitionChanged();
        public abstract CellLayout GetCellLayout();
        public abstract void ChangeLayout(LayoutType layoutType, bool calledFromRemoteControl = false);
        public abstract void IncreaseLayout();
        public abstract void DecreaseLayout();
        public abstract bool DoesCurrentLayoutMatch(LayoutType layoutType);
        /// <summary>
        /// Disposes the gate before the base cleanup; a later TabWindowClosed then logs instead of
        /// throwing.
        /// </summary>
        public override void Cleanup()
        {
            _gate.Dispose();
            base.Cleanup();
        }
    }
}
