using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Messages;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <summary>
    /// Base PTZ controller for one cell. It wraps the child components, forwards their errors to
    /// one cell notification, and records which components last issued commands so that Stop can
    /// skip needless focus or iris stops.
    /// </summary>
    public abstract class PtzControllerBase : NotifyPropertyChangedBase, IPtzController
    {
        private readonly Guid _cellId;
        protected readonly IPtzAdapterProvider _ptzAdapterProvider;
        private bool _isFocusModified;
        private bool _isIrisModified;

        public abstract void Rotate(VideoRotation rotation);

        protected StopComponent StopComponent { get; set; }
        protected ICenterComponent CenterComponent { get; set; }

        protected IPtzAdapterProvider PtzAdapterProvider => _ptzAdapterProvider;
        protected Guid CellId => _cellId;

        /// <summary>
        /// Attempts to set up a Ptz controller. 
        /// </summary>
        /// <param name="cellId">The cell id this controller is associated to.</param>
        /// <param name="ptzAdapterProvider">A ptz adapter that will be Initialized in this class.</param>
        /// <param name="panTiltComponent">Allows interaction of pan and tilt for a ptz controller.</param>
        /// <param name="focusComponent">Allows interaction of focus for a ptz controller.</param>
        /// <param name="irisComponent">Allows interaction of iris for a ptz controller.</param>
        /// <param name="lockComponent">Allows interaction of locking commands for a ptz controller.</param>
        /// <param name="joystickComponent">Allows interaction of the joystick for a ptz controller.</param>
        /// <param name="zoomComponent">Allows interaction of zoom for a ptz controller.</param>
        /// <param name="splitCellComponent">Allows interaction of split cell  for a ptz controller.</param>
        /// <param name="centerComponent">Allows interaction of double click center for a ptz controller.</param>
        /// <param name="enhancedCenterComponent">Allows interaction of drawing a center bounding box for a ptz controller.</param>
        /// <param name="presetsAndPatternsComponent">Allows interaction of presets and patterns for a ptz controller.</param>
        protected PtzControllerBase(Guid cellId, ISchedulerFactory schedulerFactory, IPtzAdapterProvider ptzAdapterProvider, IPanTiltComponent panTiltComponent, IFocusComponent focusComponent, IIrisComponent irisComponent, ILockComponent lockComponent, IJoystickComponent joystickComponent, IZoomComponent zoomComponent, ISplitCellComponent splitCellComponent, ICenterComponent centerComponent, IDragComponent enhancedCenterComponent, IPresetsAndPatternsComponent presetsAndPatternsComponent)
        {
            // The adapter provider is stored before anything else because StopComponent and
            // Initialize both depend on it.
            _ptzAdapterProvider = ptzAdapterProvider;
            // The controller acts as the ShouldSendStopOnExit provider for the pan/tilt and zoom
            // decorators, so those two components see the flag that HandleJoystickData, Center and
            // Stop set to true.
            var ptzShouldSendStopOnExitProvider = this;
            PanTilt = new PanTiltShouldSendStopOnExitDecorator(panTiltComponent, ptzShouldSendStopOnExitProvider);
            Zoom = new ZoomShouldSendStopOnExitDecorator(zoomComponent, ptzShouldSendStopOnExitProvider);
            Focus = focusComponent;
            Iris = irisComponent;
            Lock = lockComponent;
            JoystickHandler = joystickComponent;
            SplitCell = splitCellComponent;
            CenterComponent = centerComponent;
            Drag = enhancedCenterComponent;
            PresetsAndPatterns = presetsAndPatternsComponent;

            // Subscribing must come after every component property is assigned, because
            // SubscribeToCommandExecuted dereferences each of them and would throw on an
            // unassigned one.
            _cellId = cellId;
            SubscribeToCommandExecuted();
            // StopComponent uses the current-thread scheduler, so its scheduled work runs on
            // whichever thread calls Stop. Stop reaches it through Task.Run, which puts that work
            // on a thread-pool thread.
            StopComponent = new StopComponent(ptzAdapterProvider, cellId, System.Reactive.Concurrency.Scheduler.CurrentThread);
            CenterComponent = centerComponent;

            // Default error conditions are added last, after every component exists.
            // PresetsAndPatterns is never given one.
            AddDefaultErrorConditions();
        }

        /// <summary>
        /// Adds default error conditions for all child components.
        /// </summary>
        protected void AddDefaultErrorConditions()
        {   
            // One shared catch-all condition for any Exception. Each component that hits it shows
            // the "PTZ unavailable" notification for this cell and logs the exception at debug
            // level.
            var defaultErrorCondition = PtzErrorCondition.Create<Exception>(HandleDefaultException, true);    

            PanTilt.ErrorConditions.Add(defaultErrorCondition);
            Focus.ErrorConditions.Add(defaultErrorCondition);
            Iris.ErrorConditions.Add(defaultErrorCondition);
            Lock.ErrorConditions.Add(defaultErrorCondition);
            JoystickHandler.ErrorConditions.Add(defaultErrorCondition);
            Zoom.ErrorConditions.Add(defaultErrorCondition);
            SplitCell.ErrorConditions.Add(defaultErrorCondition);
            CenterComponent.ErrorConditions.Add(defaultErrorCondition);
            Drag.ErrorConditions.Add(defaultErrorCondition);
        }

        /// <summary>
        /// Subscribe to the command executed event on all child components.
        /// </summary>
        private void SubscribeToCommandExecuted()
        {
            // Removing the handlers before adding them means a repeated call never attaches
            // ComponentCommandExecuted twice. Removing a handler that was never attached is
            // harmless in C#.
            UbsubscribeFromCommandExecuted();
            PanTilt.CommandExecuted += ComponentCommandExecuted;
            Focus.CommandExecuted += ComponentCommandExecuted;
            Iris.CommandExecuted += ComponentCommandExecuted;
            JoystickHandler.CommandExecuted += ComponentCommandExecuted;
            Zoom.CommandExecuted += ComponentCommandExecuted;
            SplitCell.CommandExecuted += ComponentCommandExecuted;
            CenterComponent.CommandExecuted += ComponentCommandExecuted;
            Drag.CommandExecuted += ComponentCommandExecuted;
        }

        /// <summary>
        /// Ubsubscribe from the command executed event on all child components.
        /// </summary>
        private void UbsubscribeFromCommandExecuted()
        {
            PanTilt.CommandExecuted -= ComponentCommandExecuted;
            Focus.CommandExecuted -= ComponentCommandExecuted;
            Iris.CommandExecuted -= ComponentCommandExecuted;
            JoystickHandler.CommandExecuted -= ComponentCommandExecuted;
            Zoom.CommandExecuted -= ComponentCommandExecuted;
            SplitCell.CommandExecuted -= ComponentCommandExecuted;
            CenterComponent.CommandExecuted -= ComponentCommandExecuted;
            Drag.CommandExecuted -= ComponentCommandExecuted;
        }

        /// <summary>
        /// Handles the execution of a command from child components.
        /// </summary>
        /// <param name="sender">The child ptz component.</param>
        private void ComponentCommandExecuted(object sender, EventArgs args)
        {
            // Only iris and focus commands are tracked. These flags tell the next Stop whether
            // those axes need a stop command too.
            switch (sender)
            {
                case IIrisComponent _:
                    _isIrisModified = true;
                    break;
                case IFocusComponent _:
                    _isFocusModified = true;
                    break;
            }

            // Any component command refreshes the lock component's last-command time, including
            // pan/tilt, zoom, center and drag commands.
            Lock.LastPtzCommandTime = DateTime.Now;
        }
        #region IPtzController Implementation

        public bool IsRefreshPresentsAndPatternsAvailable { get; private set; }

        public IPanTiltComponent PanTilt { get; protected set; }
        public IFocusComponent Focus { get; protected set; }
        public IIrisComponent Iris { get; protected set; }
        public ILockComponent Lock { get; protected set; }
        public IJoystickComponent JoystickHandler { get; protected set; }
        public IZoomComponent Zoom { get; protected set; }
        public ISplitCellComponent SplitCell { get; protected set; }
        public IDragComponent Drag { get; protected set; }
        public IPresetsAndPatternsComponent PresetsAndPatterns { get; protected set; }

        /// <summary>
        /// Handles all joystick data for PTZ, from all possible joystick inputs.
        /// Sets ShouldSendStopOnExit to true . 
        /// </summary>
        /// <param name="x">The x value for  pan/tilt.</param>
        /// <param name="y">The y value for pan/tilt.</param>
        /// <param name="z">The z value for zoom.</param>
        /// <param name="u">The u value for focus.</param>
        public Task HandleJoystickData(int x, int y, int z, int u)
        {
            // Joystick movement re-arms the stop-on-exit behaviour, so leaving the cell sends a
            // stop to pan/tilt and zoom.
            ShouldSendStopOnExit = true;
            return JoystickHandler.HandleJoystickData(x, y, z, u);
        }

        /// <summary>
        /// Initializes the controller handling initialization of its child components.
        /// Uses the PtzAdapterProvider to get the appropriate default adaper for the cell.
        /// </summary>
        /// <returns>Returns false if the ptzAdapter coming from PtzAdapterProvider is null.</returns>
        public async Task<bool> Initialize()
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
            return await Initialize(ptzAdapter);
        }

        /// <summary>
        /// Initializes the controller handling initialization of its child components.
        /// </summary>
        /// <param name="ptzAdapter">The ptz adapter to be used to initialize the controller and its children.</param>
        /// <returns>Returns false if ptzAdapter is null.</returns>
        protected async Task<bool> Initialize(IPtzAdapter ptzAdapter)
        {
            // A null argument falls back to fetching a fresh adapter from the server. Null is
            // returned only when both sources yield nothing.
            ptzAdapter = ptzAdapter ?? await PtzAdapterProvider.GetPtzAdapter();

            if (ptzAdapter != null)
            {
                // Fire and forget
                ptzAdapter.Connect().RunAsync();
                Zoom.Initialize(ptzAdapter);
                CenterComponent.Initialize(ptzAdapter);
                // Lock and presets are awaited in order, and both come after zoom and center.
                // IsRefreshPresentsAndPatternsAvailable is set before presets initialize.
                await Lock.Initialize(ptzAdapter);
                IsRefreshPresentsAndPatternsAvailable = ptzAdapter.IsRefreshPresetsAndPatternsAvailable;
                await PresetsAndPatterns.Initialize(ptzAdapter);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attempts to go to a home preset.
        /// home is defined as the index 1.
        /// </summary>
        public virtual async Task GoToHome()
        {
            try
            {
                ISet<IPreset> presets = await PresetsAndPatterns.GetPtzPresets();
                if (presets.Any())
                {
                    // Home is the first preset in PresetComparer order, not the first in set
                    // order. An empty preset set does nothing and sends no message.
                    await presets.ToSortedSet(new PresetComparer()).First().Trigger();
                }
            }
            catch (Exception ex)
            {
                HandleDefaultException(ex, false);
            }
        }

        /// <summary>
        /// Attempts to go to a preset by index.
        /// </summary>
        /// <param name="index">1 base index of the preset to go to.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the index is 0.</exception>
        public virtual async Task GoToPreset(int index)
        {
            // Only 0 is rejected here. A negative index reaches the fallback path, where the range
            // check makes it count as "not found".
            if (index == 0)
            {
                throw new ArgumentOutOfRangeException("Index must be 1 based.");
            }

            try
            {
                if (await PresetsAndPatterns.HasTriggerPresetPermission())
                {
                    // With trigger permission, "found" is reported before the trigger runs, so the
                    // UI shows success even if the index does not exist.
                    Messenger.Default.Send(new PresetFoundStatusMessage(true));
                    await PresetsAndPatterns.TriggerPreset(index);
                }
                else
                {
                    // Without permission, the index is checked against the preset set. For
                    // example, index 3 maps to element 2 and succeeds only when there are at least
                    // 3 presets.
                    int zeroBasedIndex = index - 1;
                    ISet<IPreset> presets = await PresetsAndPatterns.GetPtzPresets();
                    if (presets.Count > zeroBasedIndex && zeroBasedIndex >= 0)
                    {
                        await presets.ToSortedSet(new PresetComparer()).ElementAt(zeroBasedIndex).Trigger();
                        Messenger.Default.Send(new PresetFoundStatusMessage(true));
                    }
                    else
                    {
                        Messenger.Default.Send(new PresetFoundStatusMessage(false));
                    }
                }
            }
            catch (Exception exception)
            {
                HandleDefaultException(exception, false);
            }
        }

        public bool IsClickToCenterAvailable => CenterComponent.IsClickToCenterAvailable;
        public bool ShouldSendStopOnExit { get; set; } = true;

        /// <summary>
        /// Centers on a given point. The defined point where (0,0) is the top left corner 
        /// and (1,1) is the bottom right corner of the video.
        /// </summary>
        /// <param name="pointPercents">The point to center on.
        /// 0 <= X <= 1.0
        /// 0 <= Y <= 1.0</param>
        /// <param name="mode">Determines whether the center motion will just go to the center (Center),
        ///  follow the point linearly (FollowLinear) or FollowEased</param>
        /// <param name="displayIndicatorAction">Action that displays indicator at the point that is clicked.</param>
        public virtual Task Center(System.Windows.Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Center, Action displayIndicatorAction = null)
        {
            ShouldSendStopOnExit = true;
            return CenterComponent.Center(pointPercents, mode, displayIndicatorAction);
        }

        /// <summary>
        /// Stops all ptz movement, under the condition of ShouldSendStopOnExit. Checks focus and iris for field modifications
        /// before sending a stop command, to prevent sending a potentially unneeded stop command.
        /// </summary>
        public async Task Stop()
        {
            try
            {
                // ShouldSendStopOnExit is set to true before stopping. The focus and iris flags
                // are cleared only after a successful stop, so after a failure the next Stop still
                // covers those axes.
                ShouldSendStopOnExit = true;
                await Task.Run(() => StopComponent.Stop(_isFocusModified, _isIrisModified));
                _isFocusModified = false;
                _isIrisModified = false;
            }
            catch (Exception exception)
            {
                // Stop failures are logged only. Unlike component errors, they do not show the
                // cell notification.
                Log.WarnException("Exception during stop", exception);
            }
        }

        /// <summary>
        /// Stops ptz related timers, ie [zoom].
        /// </summary>
        public void StopTimers()
        {
            Zoom.StopCurrentZoomUpdate();
        }

        /// <summary>
        /// Unniclsubscribe from any notifications, stops timers, and disconnects the associated PtzAdapter.
        /// </summary>
        public virtual async Task Shutdown()
        {
            try
            {
                Log.Debug("Shutdown of PTZ controller!!!!");
                // Unsubscribe runs first, so commands arriving during shutdown no longer touch the
                // lock time or the focus/iris flags.
                UbsubscribeFromCommandExecuted();
                StopTimers();
                // Only the cached adapter is disconnected, so shutdown never waits on a server
                // round trip to obtain the adapter.
                var ptzController = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptzController != null)
                {
                    await ptzController.Disconnect();
                }
            }
            catch (Exception exception)
            {
                Log.WarnException("Exception during shutdown", exception);
            }
        }

        public virtual void OnActivate()
        {
            // do nothing at this level
        }

        public virtual void OnDeactivate()
        {
            // do nothing at this level
        }

        public virtual Task Reset()
        {
            // do nothing at this level
            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// Handles all exceptions created in this class or its children by displaying
        /// an error message.
        /// </summary>
        /// <param name="exception">The exception that was thrown.</param>
        /// <param name="shortCircuitStopTimers">Not used by the default handling.</param>
        private void HandleDefaultException(Exception exception, bool shortCircuitStopTimers)
        {
            // The notification always names this controller's cell. The shortCircuitStopTimers
            // argument has no effect here.
            Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnavailable, _cellId));
            Log.DebugException(exception);
        }

        public virtual void RestorePtzState(ISerPtzState ptzState)
        {
            // default implementation does nothing
        }

        public virtual ISerPtzState GetPtzState()
        {
            // default implementation returns null
            return null;
        }

        public virtual Task<ISerPtzState> GetPtzStateAsync()
        {
            return Task.FromResult(GetPtzState());
        }

        public virtual Task SetImmersivePositionIndicator(bool show)
        {
            return Task.CompletedTask;
        }

        public virtual Task<bool> SetImmersiveCellLayout(CellLayout layout)
        {
            // default implementation returns true by default
            return Task.FromResult(true);
        }

        public virtual Task<Functional.Option.Option<CellLayout>> GetImmersiveCellLayout()
        {
            // This returns a completed Task holding the default option value.
            return Task.FromResult(default(Functional.Option.Option<CellLayout>));
        }

        public event EventHandler<ImmersiveCellLayoutChangedEventArgs> ImmersiveCellLayoutChanged;

        protected virtual void OnImmersiveCellLayoutChanged(CellLayout newLayout)
        {
            ImmersiveCellLayoutChanged?.Invoke(this, new ImmersiveCellLayoutChangedEventArgs(newLayout));
        }

        public virtual bool IsImmersiveDividerDynamic => false;

        public virtual void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight)
        {
            // no-op
        }
    }
}
