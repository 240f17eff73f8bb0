/*
 * Wraps another PTZ controller for a camera whose controller is in an error state. Most control
 * calls go through Error, which first reports an InvalidOperationException to the ICanPtz owner
 * and then still forwards the call, so each use is both reported and performed. Lifecycle calls,
 * Lock, Zoom and the click-to-center flag pass straight through without a report. Preset, pattern
 * and immersive-layout members answer with empty or fixed results and never reach the wrapped
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.ViewModel;
using System.Windows;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
  public class ErrorPtzController : IPtzController
  {
    private readonly IPtzController _wrapperPtzController;
    private readonly ICanPtz _ptzAble;

    public ErrorPtzController(ICanPtz ptzAble, IPtzController ptzControllerToWrap)
    {
      _ptzAble = ptzAble;
      _wrapperPtzController = ptzControllerToWrap;
    }

    /// <summary>
    /// Reports before running the action, so even reading a component property such as PanTilt
    /// raises a report on every access. The action's result is returned unchanged.
    /// </summary>
    private T Error<T>(Func<IPtzController, T> action)
    {
      _ptzAble.OnException(new InvalidOperationException("PTZ controller is in an error state."));
      return action(_wrapperPtzController);
    }

    /// <summary>
    /// Adapts void calls to the generic overload by returning a dummy true.
    /// </summary>
    private void Error(Action<IPtzController> action)
    {
      Error<bool>(p =>
      {
        action(p);
        return true;
      });
    }

    public IPanTiltComponent PanTilt => Error(p => p.PanTilt);

    public IFocusComponent Focus => Error(p => p.Focus);

    public IIrisComponent Iris => Error(p => p.Iris);

    /// <summary>
    /// Lock and Zoom are returned directly, without an error report.
    /// </summary>
    public ILockComponent Lock => _wrapperPtzController.Lock;

    public IZoomComponent Zoom => _wrapperPtzController.Zoom;

    public ISplitCellComponent SplitCell => Error(p => p.SplitCell);

    public IDragComponent Drag => Error(p => p.Drag);

    public IPresetsAndPatternsComponent PresetsAndPatterns => Error(p => p.PresetsAndPatterns);

    public Task<bool> Initialize()
    {
      return _wrapperPtzController.Initialize();
    }

    public Task GoToHome()
    {
      return Error(p => p.GoToHome());
    }

    public Task GoToPreset(int index)
    {
      return Error(p => p.GoToPreset(index));
    }

    public Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.None, Action displayIndicatorAction = null)
    {
      return Error(p => p.Center(pointPercents, mode: mode, displayIndicatorAction: null));
    }

    public Task Stop()
    {
      return _wrapperPtzController.Stop();
    }

    public bool IsClickToCenterAvailable => _wrapperPtzController.IsClickToCenterAvailable;
    /// <summary>
    /// Always reads false, and assignments are discarded.
    /// </summary>
    public bool ShouldSendStopOnExit
    {
      get => false;
      set { }
    }

    public void StopTimers()
    {
      _wrapperPtzController.StopTimers();
    }

    public Task Shutdown()
    {
      return _wrapperPtzController.Shutdown();
    }

    public Task Reset()
    {
      return _wrapperPtzController.Reset();
    }

    /// <summary>
    /// Returns a new empty set on every call, whatever the value of refresh.
    /// </summary>
    public Task<ISet<IPreset>> GetPtzPresets(bool refresh = false)
    {
      return Task.FromResult<ISet<IPreset>>(new HashSet<IPreset>());
    }

    public Task<ISet<IPreset>> GetPtzPatterns()
    {
      return Task.FromResult<ISet<IPreset>>(new HashSet<IPreset>());
    }

    public Task RefreshPresetsAndPatterns()
    {
      return Task.CompletedTask;
    }

    public void Rotate(VideoRotation rotation)
    {
      Error(p => p.Rotate(rotation));
    }

    public Task HandleJoystickData(int x, int y, int z, int u)
    {
      return Error(p => p.HandleJoystickData(x, y, z, u));
    }

    public void RestorePtzState(ISerPtzState ptzState)
    {
      Error(p => p.RestorePtzState(ptzState));
    }

    public ISerPtzState GetPtzState()
    {
      return Error(p => p.GetPtzState());
    }

    public Task<ISerPtzState> GetPtzStateAsync()
    {
      // Completes synchronously by calling the wrapped GetPtzState through Error.
      return Task.FromResult(Error(p => p.GetPtzState()));
    }

    public void OnActivate()
    {
      _wrapperPtzController.OnActivate();
    }

    public void OnDeactivate()
    {
      _wrapperPtzController.OnDeactivate();
    }

    public Task SetImmersivePositionIndicator(bool show)
    {
      return Task.CompletedTask;
    }

    /// <summary>
    /// Reports success without changing anything.
    /// </summary>
    public Task<bool> SetImmersiveCellLayout(CellLayout layout)
    {
      return Task.FromResult(true);
    }

    public Task<Option<CellLayout>> GetImmersiveCellLayout()
    {
      return Task.FromResult(Option<CellLayout>.None);
    }

    /// <summary>
    /// Handlers are neither stored nor raised, so subscribers never hear of layout changes.
    /// </summary>
    public event EventHandler<ImmersiveCellLayoutChangedEventArgs> ImmersiveCellLayoutChanged
    {
      add { }
      remove { }
    }

    public bool IsImmersiveDividerDynamic => false;

    /// <summary>
    /// Accepts the values and does nothing with them.
    /// </summary>
    public void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight)
    {
    }
  }
}
