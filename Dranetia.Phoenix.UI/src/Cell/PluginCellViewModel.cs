/*
 * Hosts an external plugin inside a cell. It waits for the view to supply a window handle, asks
 * the plugin factory for the plugin named by the cell info, then creates and runs an instance in
 * that window. It also tracks that instance through PTZ input and shutdown. The flags
 * _loadingPlugin, _needToRemovePlugin and _cancelClose are shared between the load path and the
 * unload and shutdown paths, so a removal asked for mid-load is deferred and carried out once the
 * instance is running. Close paths end in CloseCell, which raises ReadyForShutdown and, unless
 * suppressed, posts a CellCloseMessage.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    using System;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Functional.Option;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Dranetia.Phoenix.Common;
    using Dranetia.Phoenix.Common.Constants;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.PluginHost.Extensions;
    using Dranetia.Phoenix.PluginHost.Host;
    using Dranetia.Phoenix.UI.Cell.Plugin;
    using Dranetia.Phoenix.UI.Cell.Ptz;
    using Dranetia.Phoenix.UI.Cell.Util;
    using Dranetia.Phoenix.UI.Dialogs;
    using Dranetia.Phoenix.UI.Messages;
    using Dranetia.Phoenix.UI.PluginHost;
    using Dranetia.Phoenix.UI.Tab.Messages;
    using Dranetia.Phoenix.UI.Util;
    using Dranetia.Phoenix.UI.Util.Shutdown;
    using Dranetia.Phoenix.UI.ViewModel;
    using Dranetia.Serenity.Interfaces.Custom;

    public class PluginCellViewModel : CellViewModelBase, ICanShutdown, IActionableItem, ICanToggleFullScreen, ICanBeDropTarget, IHaveEscapeKeyHandler
    {
        #region members

        private readonly IPluginFactory _pluginFactory;
        private readonly PluginRequestAssistant _requestAssistant;
        private readonly IDispatcher _dispatcher;
        private readonly IShutdownManager _shutdownManager;

        /// <summary>
        /// True while LoadPluginAsync is between setting it and its finally block; unload and
        /// ForceShutdown check it to defer removal instead of acting at once.
        /// </summary>
        private bool _loadingPlugin;
        /// <summary>
        /// Set when removal is asked for during a load; LoadPluginAsync reads it to stop the plugin
        /// once it has started, or to stop an existing plugin on a later call.
        /// </summary>
        private bool _needToRemovePlugin;
        /// <summary>
        /// When true, CloseCell skips posting the CellCloseMessage but still raises
        /// ReadyForShutdown; set by ShutdownPlugin and ForceShutdown, cleared by ResetState.
        /// </summary>
        private bool _cancelClose;

        /// <summary>
        /// Cancelled and replaced at the start of each real load, so the token handed to an earlier
        /// CreateNewInstance call is cancelled when a new load begins.
        /// </summary>
        private CancellationTokenSource _loadPluginCancelToken = new CancellationTokenSource();
        /// <summary>
        /// Completed by the WindowHandle setter with the new handle; LoadPluginAsync awaits it
        /// before creating the plugin and then replaces it, so a later load waits for another
        /// handle change.
        /// </summary>
        private TaskCompletionSource<int> _innerWindowCreated;

        private bool _makeOpsCenterDropTarget;

        private PluginModel _plugin;

        private int _windowHandle;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginCellViewModel" /> class.
        /// </summary>
        /// <param name="viewModelContext">The view model context.</param>
        /// <param name="cellEnvironment">An environment class for a cell consisting of various common cell class dependencies.</param>
        /// <param name="pluginFactory">The plugin factory.</param>
        /// <param name="schedulerFactory">The scheduler factory.</param>
        /// <param name="shutdownManager">The shutdown manager.</param>
        public PluginCellViewModel(ViewModelContext viewModelContext, CellEnvironment cellEnvironment, IPluginFactory pluginFactory, ISchedulerFactory schedulerFactory, IShutdownManager shutdownManager)
            : base(viewModelContext, cellEnvironment)
        {
            this._pluginFactory = pluginFactory;
            // The assistant receives this view model in several roles and a disposable built from
            // CloseCell, so disposing that handle closes the cell.
            this._requestAssistant = new PluginRequestAssistant(
                cellEnvironment.WorkspaceManager.OnScreenDataSourceManager,
                new PluginCredentialContainer(cellEnvironment.WorkspaceManager),
                this,
                cellEnvironment.WorkspaceManager.UserPreferences,
                this,
                this,
                Messenger.Default,
                Disposable.Create(this.CloseCell),
                schedulerFactory.GetUIScheduler(),
                null,
                null,
                null,
                this,
                cellEnvironment.Dispatcher,
                cellEnvironment.WorkspaceManager,
                cellEnvironment.SecurityManager);
            
            this._dispatcher = cellEnvironment.Dispatcher;

            this._cellInfo.ContentType = CellContentType.Plugin;

            this._innerWindowCreated = new TaskCompletionSource<int>();

            this._shutdownManager = shutdownManager;

            this.CloseCommand = new RelayCommand(this.ExecuteCloseCommand);

            // Drop-target messages arriving through the default messenger update
            // MakeOpsCenterDropTarget.
            Messenger.Default.Register<NotifyDropTargetsMessage>(this, this.NotifyDropTargetsMessageReceived);
        }
        #endregion

        #region overrides

        /// <summary>
        /// Updates the refresh rate. A plugin cell has no refresh rate to update.
        /// </summary>
        public override void UpdateRefreshRate()
        {
        }
        #endregion

        #region icommand
        public ICommand CloseCommand { get; private set; }

        public void ExecuteCloseCommand()
        {
            this._shutdownManager.RequestClose(this);
        }

        private void NotifyDropTargetsMessageReceived(NotifyDropTargetsMessage obj)
        {
            // Drag data the plugin does not want as a drop, or that is not valid launch content,
            // counts as invalid; a message with no drag data yields false, so
            // MakeOpsCenterDropTarget ends equal to this value.
            var invalidLaunchContent = obj.DragData != null &&
                (!this._requestAssistant.PluginWantsToBeADropTarget ||
                !obj.DragData.IsValidLaunchContent());

            if (this.MakeOpsCenterDropTarget && invalidLaunchContent)
            {
                this.MakeOpsCenterDropTarget = false;
            }

            this.MakeOpsCenterDropTarget = invalidLaunchContent;
        }
        #endregion

        #region properties

        public bool MakeOpsCenterDropTarget
        {
            get { return this._makeOpsCenterDropTarget; }
            set { this.Set(ref this._makeOpsCenterDropTarget, value, nameof(MakeOpsCenterDropTarget)); }
        }

        public PluginModel Plugin
        {
            get
            {
                return this._plugin;
            }

            private set
            {
                this.Set(ref this._plugin, value, nameof(this.Plugin));
            }
        }

        public event EventHandler<ShutdownObjectEventArgs> ReadyForShutdown;

        public int WindowHandle
        {
            get
            {
                return this._windowHandle;
            }

            set
            {
                // Set returns true only when the value differs, so assigning the same handle again
                // does not complete the pending wait; TrySetResult ignores a source that is
                // already complete.
                if (this.Set(ref this._windowHandle, value, nameof(this.WindowHandle)))
                {
                    this._innerWindowCreated.TrySetResult(value);
                }
            }
        }

        public string Name
        {
            get
            {
                return this.Plugin?.Name ?? string.Empty;
            }
        }

        /// <summary>
        /// PrimaryAction is the stop that saves state first; SecondaryAction disposes the plugin at
        /// once.
        /// </summary>
        public Func<bool, Task> PrimaryAction
        {
            get
            {
                return this.ShutdownPlugin;
            }
        }

        public Action<bool> SecondaryAction
        {
            get
            {
                return this.ForceShutdown;
            }
        }

        public PhxShutdownStatus ShutdownStatus { get; set; } = PhxShutdownStatus.None;

        public IPtzControllerBase PtzController { get; set; }

        /// <summary>
        /// False when there is no plugin or the plugin has been disposed.
        /// </summary>
        public bool HasPlugin { get { return !(this.Plugin?.IsDisposed ?? true); } }
        #endregion

        #region methods

        protected internal override async Task LoadCellContentAsyncInternal(CancellationToken cancelToken)
        {
            Log.Debug("Loading plugin cell content.");

            await base.LoadCellContentAsyncInternal(cancelToken);

            await this.LoadPluginAsync();
        }

        protected internal override Task<Func<Task>> UnloadCellContentAsyncInternal(bool unloadAll)
        {
            Log.Debug("Unloading plugin cell content.");

            // A full unload during a load defers removal to LoadPluginAsync and returns a cleanup
            // delegate that does nothing, skipping the base unload; otherwise the plugin is
            // disposed with the close message suppressed and the reference cleared.
            if (unloadAll)
            {
                if (this._loadingPlugin)
                {
                    Log.Debug("Load failed");

                    this._needToRemovePlugin = true;
                    return Task.FromResult<Func<Task>>(() => Task.CompletedTask);
                }

                this.ForceShutdown(true);

                this.Plugin = null;
            }

            return base.UnloadCellContentAsyncInternal(unloadAll);
        }

        protected async Task LoadPluginAsync()
        {
            // Reset on every call, including the early-return path below.
            this.ShutdownStatus = PhxShutdownStatus.None;

            // A call while a plugin exists or is loading creates no second instance: it stops the
            // plugin if removal is pending, else moves the existing plugin to the current window
            // handle.
            if (this.Plugin != null || this._loadingPlugin)
            {
                Log.Debug("Plugin Process already loaded.");
                if (this._needToRemovePlugin)
                {
                    this.Plugin?.Stop().RunAsync();
                }
                else if (this.Plugin != null)
                {
                    await this.Plugin.SwitchWindow(this.WindowHandle);
                }

                return;
            }

            try
            {
                this._loadingPlugin = true;

                Log.Debug("Loading Plugin from PluginCellViewModel");

                this._loadPluginCancelToken.Cancel();
                this._loadPluginCancelToken = new CancellationTokenSource();

                // The factory returns an option; a missing ID and key pair throws, and the catch
                // below turns that into a logged warning and a cell close.
                var maybePlugin = this._pluginFactory.Get(this._cellInfo.PluginID, this._cellInfo.PluginKey);

                if (!maybePlugin.HasValue)
                {
                    throw new InvalidOperationException("Plugin ID=" + this._cellInfo.PluginID + ",Key=" + this._cellInfo.PluginKey + " not found.");
                }

                var savedState = this._cellInfo.PluginState;

                // Waits until the view has set WindowHandle; the fresh source created afterwards
                // makes the next load wait for another handle.
                await this._innerWindowCreated.Task;

                this._innerWindowCreated = new TaskCompletionSource<int>();

                // The new instance receives the window handle and the state last stored in the
                // cell info by GetPluginState or SaveState.
                this.Plugin = await this._pluginFactory.CreateNewInstance(0, this.WindowHandle, 0, maybePlugin.Value, savedState, this._requestAssistant, this._loadPluginCancelToken.Token);

                // PluginError stops the plugin and closes the cell.
                this.Plugin.Error += this.PluginError;

                this._requestAssistant.PluginModel = this.Plugin;

               await this.Plugin?.RunApplication();

                this._loadingPlugin = false;
                // Removal asked for while loading is carried out here: state is saved into the
                // cell info before the plugin is stopped.
                if (this._needToRemovePlugin)
                {
                    this._needToRemovePlugin = false;
                    await this.GetPluginState();
                    await this.Plugin.Stop();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation of the load token, is logged and closes the
                // cell.
                Log.WarnException(ex);
                this.CloseCell();
            }
            finally
            {
                // Cleared again here so a failed load does not leave the flag set and turn later
                // loads into the early-return path.
                this._loadingPlugin = false;
                this.NotifyPropertyChanged(nameof(HasPlugin));
            }
        }

        private void PluginError(object sender, PluginErrorEventArgs e)
        {
            Log.Debug($"PluginError: {e.Message}.");

            // Stop is started without awaiting; PTZ input is released only if PTZ is active and
            // taking input, then the cell closes.
            this.Plugin?.Stop().RunAsync();

            if (this.Status == CameraPtzStatus.Active && this.WantsJoystickOrKeyboardInput)
            {
                this.DeactivatePtz();
            }

            this.CloseCell();
        }

        public void ToggleFullScreen()
        {
            this.TogglePluginFullscreen();
        }

        protected void TogglePluginFullscreen()
        {
            // The maximize command runs on the dispatcher at normal priority.
            this._dispatcher.InvokeAsync(() =>
            {
                this.MaximizeCellCommand.Execute(null);
            }, DispatcherPriority.Normal);
        }

        public void EscKeyPressed()
        {
            // Releases input but leaves Status Active, so the next ExecuteActivatePtzCommand
            // resumes input through its second branch.
            if (this.Status == CameraPtzStatus.Active)
            {
                this.WantsJoystickOrKeyboardInput = false;
            }
        }

        public void ExecuteActivatePtzCommand()
        {
            // Three cases: active with input deactivates; active without input resumes input;
            // otherwise PTZ starts only when the assistant reports the plugin wants joystick
            // input, and a controller is created only for plain Plugin content.
            if (this.Status == CameraPtzStatus.Active && this.WantsJoystickOrKeyboardInput)
            {
                this.DeactivatePtz();
                return;
            }
            else if (this.Status == CameraPtzStatus.Active && !this.WantsJoystickOrKeyboardInput)
            {
                this.WantsJoystickOrKeyboardInput = true;
                this.LastInputMode = CellInputMode.PtzInputMode;
                return;
            }

            if (this._requestAssistant.GivePluginJoystickInput)
            {
                this.WantsJoystickOrKeyboardInput = true;
                if (this.CellInfo.ContentType == CellContentType.Plugin)
                {
                    this.PtzController = new PluginPtzController(this.Plugin);
                    this.Status = CameraPtzStatus.Active;
                    this.LastInputMode = CellInputMode.PtzInputMode;
                }
            }
        }

        public void TogglePtz()
        {
            this.ExecuteActivatePtzCommand();
        }

        public void DeactivatePtz()
        {
            this.WantsJoystickOrKeyboardInput = false;
            this.Status = CameraPtzStatus.Inactive;
            this.LastInputMode = CellInputMode.NavigationInputMode;
        }

        protected void CloseCell()
        {
            this.NotifyPropertyChanged(nameof(HasPlugin));
            // The close message is posted on the dispatcher at normal priority; ReadyForShutdown
            // is raised whether or not it was suppressed.
            if (!this._cancelClose)
            {
                this._dispatcher.InvokeAsync(() =>
                {
                    Messenger.Default.Send(new CellCloseMessage(this, true));
                }, DispatcherPriority.Normal);
            }

            this.RaiseReadyForShutdown();
        }

        public async Task ShutdownPlugin(bool cancelClose = false)
        {
            // State is saved first and a failure there is only logged at info level, so the stop
            // still proceeds; with no plugin the cell closes straight away.
            this._cancelClose = cancelClose;
            Log.Debug("Send Shutdown request to plugin " + this.Plugin?.InstanceID + ".");
            try
            {
                await this.GetPluginState();
            }
            catch (Exception ex)
            {
                Log.InfoException(ex);
            }

            if (this.Plugin == null)
            {
                this.CloseCell();
                return;
            }

            await this.Plugin.Stop();
        }

        public async Task GetPluginState()
        {
            // A missing plugin stores null; SaveState stores an empty string in the same case.
            this._cellInfo.PluginState = await (this.Plugin?.GetState() ?? Task.FromResult<string>(null));
        }

        public void ResetState()
        {
            this._cancelClose = false;
        }

        public void ForceShutdown(bool cancelClose = false)
        {
            this._cancelClose = cancelClose;
            this.WantsJoystickOrKeyboardInput = false;
            // While a load is running, disposal is deferred to LoadPluginAsync through
            // _needToRemovePlugin; the assistant is not disposed and the cell is not closed here.
            if (this._loadingPlugin)
            {
                this._needToRemovePlugin = true;
                return;
            }
            this.Plugin?.Dispose();
            this._requestAssistant.Dispose();
            this.CloseCell();
        }

        public override void Cleanup()
        {
            OnBeforeCleanup();

            // The assistant is disposed here only when no live plugin remains; ForceShutdown
            // disposes it together with the plugin.
            if (!this.HasPlugin)
            {
                this._requestAssistant.Dispose();
            }

            base.Cleanup();
        }

        public void RaiseReadyForShutdown()
        {
            this.ReadyForShutdown?.Invoke(this, new ShutdownObjectEventArgs(this));
        }

        public async Task SaveState()
        {
            // Same as GetPluginState except that a missing plugin stores an empty string instead
            // of null.
            this._cellInfo.PluginState = await (this.Plugin?.GetState() ?? Task.FromResult(string.Empty));
        }
        #endregion
    }
}
