/*
 * View model for a tab window, exposing the commands its view binds to: docking and undocking the
 * prime panel, entering and leaving full-screen tab mode, reloading workspaces and tabs, and
 * closing the window. ActiveTabViewModel is read through TabCVM, and full-screen mode can only be
 * entered while a tab is active. A key mapping toggles full-screen mode only while the container
 * reports a selected cell. When the selected tab's plugin count changes, a filtered view over that
 * tab's cell view models is rebuilt on the dispatcher and published as RunningPlugins. Each window
 * token registered here is sent a CloseWindowMessage by CloseAction, and the live-time flag
 * follows the ShowTimeInWindow preference.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Messages;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CommonServiceLocator;
using Dranetia.Serenity.Resources.Custom.Messages;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    public class TabWindowViewModel : Dranetia.Phoenix.UI.ViewModel.SeViewModelBase
    {
        private readonly IDispatcher _dispatcher;
        private PrimeDockPosition _primeDockedPosition;
        /// <summary>
        /// Holds the tokens that CloseAction addresses. Because this is a set, registering the same
        /// token twice still yields only one close message for it.
        /// </summary>
        private readonly HashSet<object> _registeredWindows = new HashSet<object>();
        private bool _isPluginInTab;
        private bool _isLiveTimeVisible;
        private TabContainerViewModelBase _tabCVM;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IOrchestrator _orchestrator;
        private bool _isFullScreenTabMode;
        private ICollectionView _runningPlugins;

        public TabWindowViewModel(IPrimeDockManager primeDockManager, IWorkspaceManager workspaceManager,
            IGlobalWindowManager globalWindowManager, ISchedulerFactory schedulerFactory, IDispatcher dispatcher,
            Dranetia.Phoenix.UI.Tucson.Core.IOrchestrator orchestrator, IMessenger messenger) : base(messenger)
        {
            _orchestrator = orchestrator;

            PrimeDockManager = primeDockManager;
            _workspaceManager = workspaceManager;
            GlobalWindowManager = globalWindowManager;
            _dispatcher = dispatcher; 
            DockPrimeHereCommand = new RelayCommand<ICanDockPrime>(ExecuteDockPrimeHereCommand);
            UndockPrimeCommand = new RelayCommand(ExecuteUndockPrimeCommandCommand);
            // The can-execute predicate reads ActiveTabViewModel, so entering full-screen mode is
            // unavailable while TabCVM is null or has no selected tab.
            EnterFullScreenTabModeCommand = new RelayCommand(ExecuteEnterFullScreenTabModeCommand, CanExecuteEnterFullScreenTabModeCommand);
            ExitFullScreenTabModeCommand = new RelayCommand(ExecuteExitFullScreenTabModeCommand);
            ToggleFullScreenTabModeCommand = new RelayCommand(ExecuteToggleFullScreenTabModeCommand);
            ReloadWorkspacesAndTabsCommand = new AsyncOneAtATimeCommand(ExecuteReloadWorkspacesAndTabsCommand);
            CloseWindowCommand = new RelayCommand<ITabWindow>(ExecuteCloseWindowCommand, CanExecuteCloseWindowCommand);
            SelectedTabPluginCountChangedCommand = new RelayCommand<DependencyPropertyChangedEventArgs>(ExecuteSelectedTabPluginCountChangedCommand);
            Scheduler = schedulerFactory.GetUIScheduler();
            // Only the initial value comes from UserPreferences. Later changes arrive through the
            // UserPreferenceChangedMessage registration below.
            IsLiveTimeVisible = workspaceManager.UserPreferences.ShowTimeInWindow;

            // Both registrations use this instance as the recipient, so these handlers run for
            // each matching message sent through this messenger.
            messenger.Register<KeyMappingTriggered>(this, ReceiveKeyMappingTriggered);
           messenger.Register<UserPreferenceChangedMessage>(this, OnUserPreferenceChanged);
        }

        private void ExecuteSelectedTabPluginCountChangedCommand(DependencyPropertyChangedEventArgs e)
        {
            // The rebuild happens only when the selected tab is a concrete TabViewModel. Any other
            // TabViewModelBase subtype, or no selection, leaves RunningPlugins as it was.
            if (TabCVM.SelectedTabViewModel is TabViewModel tabVm)
            {
                // If CellViewModels is not an IList, the 'as' cast passes null.
                // UpdateRunningPlugins then catches and logs the resulting exception instead of
                // publishing a view.
                UpdateRunningPlugins(tabVm.CellViewModels as IList);
            }
        }

        public ICommand DockPrimeHereCommand { get; private set; }
        public RelayCommand UndockPrimeCommand { get; private set; }
        public RelayCommand EnterFullScreenTabModeCommand { get; private set; }
        public RelayCommand ExitFullScreenTabModeCommand { get; private set; }
        public RelayCommand ToggleFullScreenTabModeCommand { get; private set; }
        public IAsyncCommand ReloadWorkspacesAndTabsCommand { get; }
        public RelayCommand<ITabWindow> CloseWindowCommand { get; }
        public ICommand SelectedTabPluginCountChangedCommand { get; }

        private void ExecuteDockPrimeHereCommand(ICanDockPrime view)
        {
            PrimeDockManager.DockPrimeInTabWindow(view, PrimeDockPosition.Standalone, true);
        }

        private void ExecuteUndockPrimeCommandCommand()
        {
            PrimeDockManager.UndockPrimeToStandaloneWindow();
        }

        private bool CanExecuteEnterFullScreenTabModeCommand()
        {
            return !(ActiveTabViewModel is null);
        }

        private void ExecuteEnterFullScreenTabModeCommand()
        {
            IsFullScreenTabMode = true;
        }

        private void ExecuteExitFullScreenTabModeCommand()
        {
            IsFullScreenTabMode = false;
        }

        private void ExecuteToggleFullScreenTabModeCommand()
        {
            if (IsFullScreenTabMode)
            {
                // Both branches go through the commands rather than setting IsFullScreenTabMode
                // directly, so entering still depends on CanExecuteEnterFullScreenTabModeCommand.
                ExitFullScreenTabModeCommand.ExecuteIfCan(null);
            }
            else
            {
                EnterFullScreenTabModeCommand.ExecuteIfCan(null);
            }
        }

        private Task ExecuteReloadWorkspacesAndTabsCommand()
        {
            return _workspaceManager.ReloadWorkspacesAndTabsAsync();
        }

        public IGlobalWindowManager GlobalWindowManager { get; }

        public IScheduler Scheduler { get; }

        public PrimeDockPosition PrimeDockPosition
        {
            get { return _primeDockedPosition; }
            set
            {
                // No equality check is made here. Both notifications are raised on every
                // assignment, because IsPrimeDockedHere is derived from this same field.
                _primeDockedPosition = value;
                NotifyPropertyChanged(nameof(PrimeDockPosition));
                NotifyPropertyChanged(nameof(IsPrimeDockedHere));
            }
        }

        public TabContainerViewModelBase TabCVM
        {
            get { return _tabCVM; }
            set { Set(ref _tabCVM, value); }
        }

        #region Registration

        internal void RegisterWindow(object token)
        {
            _registeredWindows.Add(token);
        }
        internal void UnregisterWindow(object token)
        {
            _registeredWindows.Remove(token);
        }

        #endregion

        public ICollectionView RunningPlugins
        {
            get { return _runningPlugins; }
            set { Set(ref _runningPlugins, value); }
        }

        /// <summary>
        /// This is read through GlobalWindowManager on each get, and this class raises no change
        /// notification for it.
        /// </summary>
        public bool IsSharedDisplayMode => GlobalWindowManager.IsSharedDisplayMode;

        public bool IsLiveTimeVisible
        {
            get { return _isLiveTimeVisible; }
            set { Set(ref _isLiveTimeVisible, value); }
        }

        public bool IsPluginInTab
        {
            get { return _isPluginInTab; }
            set { Set(ref _isPluginInTab, value); }
        }

        public IPrimeDockManager PrimeDockManager { get; }

        /// <summary>
        /// For example, Standalone gives false, and any other PrimeDockPosition gives true.
        /// </summary>
        public bool IsPrimeDockedHere => _primeDockedPosition != PrimeDockPosition.Standalone;

        public bool IsFullScreenTabMode
        {
            get { return _isFullScreenTabMode; }
            set { Set(ref _isFullScreenTabMode, value); }
        }

        /// <summary>
        /// This is null when TabCVM is null or nothing is selected. Setting TabCVM raises a
        /// notification only for TabCVM, not for this property.
        /// </summary>
        public TabViewModelBase ActiveTabViewModel => TabCVM?.SelectedTabViewModel;

        internal void ClearGraphics(int layerId)
        {
            _orchestrator.ClearGraphicLayer(layerId);
        }

        #region Key Bindings

        private void ReceiveKeyMappingTriggered(KeyMappingTriggered message)
        {
            // Only key-down is acted on, so one press and release toggles once. The action must be
            // ToggleFullscreenWindow, and the container must report a selected cell.
            if (message.PressType == KeyMessageBase.KeyPressType.KeyDown && message.Action == PhoenixAction.ToggleFullscreenWindow && _tabCVM.ContainsSelectedCell)
            {
                ToggleFullScreenTabModeCommand.ExecuteIfCan(null);
            }
        }


        #endregion
        /// <summary>
        /// This is async void and is not awaited by its caller. The try/catch is therefore the only
        /// place where a failure of the dispatcher work is observed; here it is logged at debug
        /// level.
        /// </summary>
        private async void UpdateRunningPlugins(IList list)
        {
            try
            {
                await _dispatcher.InvokeAsync(() =>
                {
                    // The ListCollectionView is created on the dispatcher thread because WPF
                    // collection views are bound to the thread that creates them. A new view
                    // replaces the old one each time rather than updating it.
                    var view = new ListCollectionView(list)
                    {
                        Filter = p => p is Util.Shutdown.ICanShutdown shutdown && shutdown.HasPlugin
                    };
                    RunningPlugins = view;
                });
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private async Task UpdateHasPluginInTab()
        {
            try
            {
                IsPluginInTab = await _dispatcher.InvokeAsync(() =>
                {
                    // Refresh re-applies the filter, so HasPlugin values that changed after the
                    // view was built are taken into account.
                    RunningPlugins?.Refresh();

                    // The comparison with true turns a missing view (null) into false. Enumerating
                    // the view yields only the items that pass the filter.
                    return RunningPlugins?.OfType<Util.Shutdown.ICanShutdown>()
                                              .Any(x => x.HasPlugin) == true;
                });
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        internal void CloseAction()
        {
            // The set is copied first so that recipients that unregister while handling the
            // message do not change the set during the loop.
            foreach (var token in _registeredWindows.ToList())
            {
                // A message sent with a token reaches only recipients that registered for
                // CloseWindowMessage with that same token.
                MessengerInstance.Send(new CloseWindowMessage(), token);
            }
        }

        #region Preferences

        private void OnUserPreferenceChanged(UserPreferenceChangedMessage msg)
        {
            // Every other preference name is ignored.
            if (msg.UserPreferenceName != nameof(ISerPhxUserPreferences.ShowTimeInWindow))
                return;

            // The value is unboxed as a bool for this preference name.
            IsLiveTimeVisible = (bool)msg.UserPreferenceValue;
        }

        #endregion

        public override void Cleanup()
        {
            base.Cleanup();
        }

        #region Commands

        /// <summary>
        /// Indicates whether the commanding close window command can execute or not.
        /// </summary>
        /// <returns>True if it can execute; otherwise false.</returns>
        private bool CanExecuteCloseWindowCommand(ITabWindow tabWindow)
        {
            return tabWindow != null;
        }

        /// <summary>
        /// Executes the command to close the window.
        /// </summary>
        private void ExecuteCloseWindowCommand(ITabWindow tabWindow)
        {
            tabWindow?.CloseWindow();
        }

        #endregion
    }
}
