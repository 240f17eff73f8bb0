using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using WpfUsbHidLibrary;
using WpfUsbHidLibrary.Devices;
using GalaSoft.MvvmLight.Messaging;
using Timer = System.Timers.Timer;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
  /// <summary>
  /// KBD5000 jog/shuttle keyboard: buttons, jog steps and shuttle speed, with preset lights showing
  /// the current mode.
  /// </summary>
  public class KBD5000JogInputDevice : InputDevice
  {
    readonly IMessenger _messenger;
    IKBD5000Jog _jog;

    /// <summary>
    /// Longest wait for the previous data report to finish before this one gives up.
    /// </summary>
    private static readonly TimeSpan TIMEOUT = TimeSpan.FromMilliseconds( 30000 );

    readonly PtzConfiguration _configInstance = PtzConfiguration.Instance;
    /// <summary>
    /// Serialises data reports so that only one is processed at a time; it is reopened after each
    /// report.
    /// </summary>
    readonly AsyncGate _gate = new AsyncGate(true);
    private TwistDirection _lastJogDirection = TwistDirection.NONE;
    readonly IActionDelayer _jogShuttleDelayer;
    private sbyte _lastShuttleValue;

    // Prevent multiple jog steps if the jog is turned rapidly
    private readonly int _jogStepInterval = 1000;
    private DateTime _lastStepTime;

    // Named constants to clarify the array values used to test the result of the data stream
    private const sbyte JOG_MIN = -2;
    private const sbyte JOG_CENTERED = 0;
    private const sbyte JOG_MAX = 2;
    private const sbyte SHUTTLE_MIN = -8;
    private const sbyte SHUTTLE_CENTERED = 0;
    private const sbyte SHUTTLE_MAX = 7;
    private bool IsShuttleCentered
    {
      get { return _lastShuttleValue == SHUTTLE_CENTERED; }
    }

    private enum TwistDirection
    {
      FORWARD = 0,
      BACKWARD = 1,
      NONE = 2,
    }


    private const double SPEED_NORMAL = 1.0;  // 1x

    /// <summary>
    /// Shuttle stop to playback speed when speed control starts while playing. Each stop doubles
    /// the speed, e.g. stop 3 gives 8x and stop -3 gives -4x; centre is 1x.
    /// </summary>
    private readonly Dictionary<sbyte, double> _normalSpeeds = new Dictionary<sbyte, double>
    {
      // BACKWARD
      { -8, -128 },
      { -7,  -64 },
      { -6,  -32 },
      { -5,  -16 },
      { -4,   -8 },
      { -3,   -4 },
      { -2,   -2 },
      { -1,   -1 },
      // CENTER
      {  0,    1 }, // At normal speed we start back at 1x

      // FORWARD
      {  1,   2 },
      {  2,   4 },
      {  3,   8 },
      {  4,  16 },
      {  5,  32 },
      {  6,  64 },
      {  7, 128 },
    };

   // KBD jaws have stops at these boundaries.
// Shuttle value is negative if the handle is twisted counter-clockwise (backward).
    private readonly Dictionary<sbyte, double> _slowSpeeds = new Dictionary<sbyte, double>
    {
      {  -8,   -8   }, // -8x

      {  -7,   -1   },
      {  -6,   -1   },
      {  -5,   -1   },
      {  -4,   -1   },
      {  -3, -0.5   },
      {  -2, -0.25  },
      {  -1, -0.125 }, // -1/8x

      {   0,    0   }, // paused

      {   1,  0.125 }, //  1/8x
      {   2,  0.25  },
      {   3,  0.5   },
      {   4,    1   },

      {   5,    1   },
      {   6,    1   },

      {   7,    8   }, // 8x
    };

    /// <summary>
    /// A clock press that is not released within 1000 ms counts as a long push. AutoReset is false
    /// so it fires once per press.
    /// </summary>
    private readonly Timer _clockButtonLongPushTimer = new Timer( 1000 ) { AutoReset = false };

    public KBD5000JogInputDevice(
      IInputDeviceManager deviceManager,
      IKBD5000Jog kbdJog,
      IMessenger messenger,
      ISchedulerFactory schedulerFactory )
      : base(deviceManager)
    {
      // Device change notifications are started before connecting so that the connect events can
      // arrive.
      DeviceChangeNotifier.Start();

      _jog = kbdJog;
      _jog.OnConnected += OnJogConnected;
      _jog.OnDisconnected += OnJogDisconnected;
      _jog.DataReceived += JogDataReceived;

      _jog.Connect();

      _lastShuttleValue = 0;

      KBD5000.PlaybackSpeedLocked = false;

      // Start on the hybrid response curve, the third step of the cycle in
      // SetResponseCurveForJoystick.
      _configInstance.UsePolyA = false;
      _configInstance.UsePolyB = false;
      _configInstance.UseHybrid = true;
      _configInstance.UseCustomCurve = false;
      _configInstance.UseLinear = false;
      _configInstance.UseBrokenLineCurve = false;
      _configInstance.UseRainbowCurve = false;

      _clockButtonLongPushTimer.Elapsed +=
        ( s, e ) =>
        {
          if ( CurrentMode == InputDeviceMode.PLAYBACK)
          {
            DeviceManager.ToggleDatePicker();
          }
          else if ( IsCurrentModeACallUpMode() )
          {
            GetAssignDataSourceModeInput().JumpToTime();
          }
          else
          {
            DeviceManager.ToggleDatePicker();
          }
        };

      // Shuttle actions in playback are delayed 150 ms, so rapid movement between stops is not
      // sent as a burst of speed changes.
      _jogShuttleDelayer = schedulerFactory.GetActionDelayer( TimeSpan.FromMilliseconds( 150 ), true, true );

      _messenger = messenger;
      _messenger.Register<KBD5000JogInputDeviceMessage>( this, KBD5000JogInputDeviceMessageReceived );
    }

    /// <summary>
    /// Async void because it is an event handler. Exceptions other than a timeout are logged so
    /// that the gate still reopens.
    /// </summary>
    private async void JogDataReceived( object sender, DeviceDataEventArgs args )
    {
      try
      {
        await _gate.WaitForGateToOpen( TIMEOUT );
        await JogDataReceivedAsync( sender, args );
      }
      catch ( TimeoutException )
      {
        // The reactive framework automatically invokes this handler when the gate opens,
        // now that JogDataReceived completes.  Because we allowed the gate to open due to
        // a timeout, JogDataReceivedAsync has probably not completed.
        // We are now running this newly-invoked handler on a second thread that has the gate closed.
        return;  // Don't reopen the gate on the second thread, and definitely don't process the data
      }
      catch (Exception e)
      {
        Log.DebugException(e);
      }
      _gate.OpenGate();
    }

    private async Task JogDataReceivedAsync( object sender, DeviceDataEventArgs args )
    {
      // Keys are read as a little-endian int32 and matched against the KbdButtons values.
      var inputData = _jog.ProcessJogData( args.Data );
      // Convert kbdInputs.Keys byte array into an int32
      int keyValue = BitConverter.ToInt32( inputData.kbdInputs.Keys, 0 );
      sbyte jogValue = (sbyte)inputData.kbdInputs.Jog;
      sbyte shuttlePosition = (sbyte)inputData.kbdInputs.Shuttle;

      // ignore control updates on the KBD5000 when in DIALOG_ENTER input mode
      if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
      {
        return;
      }
      await HandleButtonPressAsync(keyValue);

      // Jog steps happen only for non-zero readings; the previous direction is recorded after
      // stepping, so the step check compares against the prior direction.
      if ( jogValue != JOG_CENTERED )
      {
        TwistDirection jogDirection = GetTwistDirection(jogValue);
        HandleJogStep(jogDirection);
        _lastJogDirection = jogDirection;
      }

      TwistDirection shuttleDirection = GetTwistDirection( shuttlePosition );
      // Outside playback and call-up, only backward shuttle twists are passed on.
      if ( CurrentMode == InputDeviceMode.PLAYBACK || IsCurrentModeACallUpMode() || shuttleDirection == TwistDirection.BACKWARD )
      {
        HandleShuttleTwist(shuttlePosition);
      }
    }

    private void HandleShuttleTwist( sbyte shuttlePosition )
    {
      // Call Up is simple enough that we don't need to delay a response to the shuttle
      // like we do for playback control.
      if ( IsCurrentModeACallUpMode() )
      {
        HandleShuttleTwistCallUpMode( shuttlePosition );
      }
      else
      {
        _jogShuttleDelayer.Execute( () => HandleShuttleTwistPlaybackMode( shuttlePosition ) );
      }
    }

    private void HandleShuttleTwistCallUpMode( sbyte shuttlePosition )
    {
      // In Call Up, we just use the "backspace" function, so we don't need to implement speed control.
      if ( GetTwistDirection( shuttlePosition ) == TwistDirection.BACKWARD
        && shuttlePosition < _lastShuttleValue )
      {
        GetAssignDataSourceModeInput().Backspace();
      }
      _lastShuttleValue = shuttlePosition;
    }


    private bool _shuttleSpeedControlSlow = false;
    /// <summary>
    /// Slow mode ends paused and normal mode ends at 1x, which puts playback back where speed
    /// control started.
    /// </summary>
    private void ReleaseShuttleSpeedControl()
    {
      // Auto-release the speed control (if "PlaybackSpeedLocked"
      // is false) when the player pauses or returns to 1x normal speed.
      if ( _shuttleSpeedControlSlow )
      {
        GetPlaybackModeInput().Pause();
      }
      else
      {
        GetPlaybackModeInput().Play( SPEED_NORMAL );
      }

      KBD5000.PlaybackSpeedLocked = false;

      KBD5000.ShuttleIsControllingSpeed = false;
    }

    private void HandleShuttleTwistPlaybackMode( sbyte shuttlePosition )
    {
      TwistDirection shuttleDir = GetTwistDirection( shuttlePosition );
      
      // The stored value is centred but the new one is not while speed is locked, so this movement
      // releases the lock instead of changing speed.
      if ( IsShuttleCentered && KBD5000.PlaybackSpeedLocked && shuttleDir != TwistDirection.NONE )
      {
        // Shuttle moved away from center while the speed is locked, so release speed control
        ReleaseShuttleSpeedControl();
      }
      else if ( !IsShuttleCentered && shuttleDir == TwistDirection.NONE )
      {
        // Shuttle moved all the way back to center, so auto-release speed control
        if ( !KBD5000.PlaybackSpeedLocked )
        {
          ReleaseShuttleSpeedControl();
        }
        KBD5000.ShuttleIsControllingSpeed = false;
      }
      else if ( shuttleDir != TwistDirection.NONE && !KBD5000.PlaybackSpeedLocked )
      {
        // Handle the shuttle (speed control)
        if ( !KBD5000.ShuttleIsControllingSpeed )
        {
          KBD5000.ShuttleIsControllingSpeed = true;
          // The table is chosen once per control session: paused playback uses the fractional
          // table, playing uses the doubling table.
          _shuttleSpeedControlSlow = DeviceManager.IsPausedInPlayback();
        }

        var speeds = _shuttleSpeedControlSlow ? _slowSpeeds : _normalSpeeds;

        // Only perform an action if the twist handle has moved to a new stop.
        var currentShuttleSpeed = speeds[_lastShuttleValue];
        var newShuttleSpeed = speeds[shuttlePosition];
        var speedHasChanged = (newShuttleSpeed != currentShuttleSpeed);
        if ( speedHasChanged )
        {
          GetPlaybackModeInput().Play( newShuttleSpeed );
        }

        // If the shuttle control handle is twisted to the far left or far right
        // while controlling the playback speed,
        // switch out of fractional speed mode.
        if ( shuttlePosition == SHUTTLE_MIN || shuttlePosition == SHUTTLE_MAX )
        {
          _shuttleSpeedControlSlow = false;
        }
      }

      _lastShuttleValue = shuttlePosition;
    }

    private void HandleJogStep( TwistDirection jogDirection )
    {
      if ( IsCurrentModeACallUpMode() && jogDirection == TwistDirection.BACKWARD )
      {
        // In Call Up, jog backward acts as backspace
        GetAssignDataSourceModeInput().Backspace();
      }
      else if ( KBD5000.PlaybackSpeedLocked )
      {
        // This is included in case we develop a way to lock the 
        // playback speed remotely.
        // In that case, we don't want the jog handle step until
        // the player shuttle returns to the center position.
        ReleaseShuttleSpeedControl();
      }
      else if ( jogDirection == _lastJogDirection ||
                ( DateTime.Now - _lastStepTime ).TotalMilliseconds > _jogStepInterval)
      {
        if ( jogDirection == TwistDirection.FORWARD )
        {
          GetPlaybackModeInput().StepForward();
        }
        else if ( jogDirection == TwistDirection.BACKWARD )
        {
          GetPlaybackModeInput().StepBack();
        }
        _lastStepTime = DateTime.Now;
      }
    }

    private async Task HandleButtonPressAsync( int keyValue )
    {
      switch ( keyValue )
      {
        case (int)KBD5000Data.KbdButtons.PREV:
          // Go to the previous camera in the most recently used list
          DeviceManager.Previous();
          break;

        case (int)KBD5000Data.KbdButtons.NEXT:
          // Go to the next camera in the most recently used list
          DeviceManager.Next();
          break;

        case (int)KBD5000Data.KbdButtons.MARK:
          // ~ Last ~ button
          // Switch back quickly to the last viewed camera.
          DeviceManager.LoadLastViewedCamera();
          break;

        case (int)KBD5000Data.KbdButtons.VIEW:
          DeviceManager.ToggleFullscreen();
          break;

        case (int)KBD5000Data.KbdButtons.PLAY_PAUSE:
          await DeviceManager.TogglePlayPause( SPEED_NORMAL );
          // Play button also releases the playback speed lock.
          KBD5000.PlaybackSpeedLocked = false;
          break;

        case (int)KBD5000Data.KbdButtons.SNAPSHOT:
          DeviceManager.Snapshot();
          break;

        case (int)KBD5000Data.KbdButtons.CLOCK_PRESSED:
          // If it's detected that the clock button has been pressed, start the timing on the longer push
          _clockButtonLongPushTimer.Start();
          break;

        case (int)KBD5000Data.KbdButtons.BOOKMARK:
          DeviceManager.AddBookmark();
          break;

        // A NOTHING report while the long-push timer is still running means the clock was released
        // early, so this is a short press. A short press in playback goes live, whereas a long
        // push opens the date picker.
        case (int)KBD5000Data.KbdButtons.NOTHING:
          // Check if the Clock Timer event was not expired
          // because BADGE button returns 0/0 in Keyboard Status sometimes 
          if (_clockButtonLongPushTimer.Enabled)
          {
            // In this case, we need to stop the timer and treat the same ways as usually
            _clockButtonLongPushTimer.Stop();

            // If button clock is pressed into Playback go to Live mode
            if ( CurrentMode == InputDeviceMode.PLAYBACK )
            {
              await GetPlaybackModeInput().Live();
            }
            else if ( IsCurrentModeACallUpMode() )
            {
              GetAssignDataSourceModeInput().JumpToTime();
            }
            else
            {
              // Otherwise show/hide Datapicker
              DeviceManager.ToggleDatePicker();
            }
          }

          break;

        case (int)KBD5000Data.KbdButtons.CLOCK_RELEASED:
          // Do nothing
          break;
      }
    }

    private TwistDirection GetTwistDirection( sbyte value )
    {
      if ( value == 0 )
      {
        return TwistDirection.NONE;
      }
      return (value < 0) ? TwistDirection.BACKWARD : TwistDirection.FORWARD;
    }

    private void OnJogConnected()
    {
      _jog.JogLightOnOff( KBD5000Data.Preset.OFF );

      DeviceManager.Connected( DeviceTypeId.KBD5000 );
    }

    private void OnJogDisconnected()
    {
      DeviceManager.Disconnected( DeviceTypeId.KBD5000 );
    }

    /// <summary>
    /// Cycles to the next response curve in the order 1 to 7 and back to 1, keeping exactly one
    /// flag set.
    /// </summary>
    private void SetResponseCurveForJoystick()
    {
      if ( _configInstance.UsePolyA )
      {
        _configInstance.UsePolyB = true;
        _configInstance.UsePolyA = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseLinear = false;
        _configInstance.UseBrokenLineCurve = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #2");
        return;
      }

      if ( _configInstance.UsePolyB )
      {
        _configInstance.UseHybrid = true;
        _configInstance.UsePolyA = false;
        _configInstance.UsePolyB = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseLinear = false;
        _configInstance.UseBrokenLineCurve = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #3");
        return;
      }

      if ( _configInstance.UseHybrid )
      {
        _configInstance.UseCustomCurve = true;
        _configInstance.UsePolyA = false;
        _configInstance.UsePolyB = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseLinear = false;
        _configInstance.UseBrokenLineCurve = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #4");
        return;
      }

      if ( _configInstance.UseCustomCurve )
      {
        _configInstance.UseLinear = true;
        _configInstance.UsePolyA = false;
        _configInstance.UsePolyB = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseBrokenLineCurve = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #5");
        return;
      }

      if ( _configInstance.UseLinear )
      {
        _configInstance.UseBrokenLineCurve = true;
        _configInstance.UsePolyA = false;
        _configInstance.UsePolyB = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseLinear = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #6");
        return;
      }

      if ( _configInstance.UseBrokenLineCurve )
      {
        _configInstance.UseRainbowCurve = true;
        _configInstance.UsePolyA = false;
        _configInstance.UsePolyB = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseLinear = false;
        _configInstance.UseBrokenLineCurve = false;
        Log.Debug("Using response curve #7");
        return;
      }

      if ( _configInstance.UseRainbowCurve )
      {
        _configInstance.UsePolyA = true;
        _configInstance.UsePolyB = false;
        _configInstance.UseHybrid = false;
        _configInstance.UseCustomCurve = false;
        _configInstance.UseLinear = false;
        _configInstance.UseBrokenLineCurve = false;
        _configInstance.UseRainbowCurve = false;
        Log.Debug("Using response curve #1");
        return;
      }
    }

    public override void Mode( InputDeviceMode inputDeviceMode )
    {
      // Nothing changes when the mode is the same or the device is disconnected, so the mode and
      // lights stay in step with the hardware.
      if ( CurrentMode == inputDeviceMode || _jog?.IsDeviceConnected != true )
      {
        return;
      }
      CurrentMode = inputDeviceMode;

      if ( _jog == null )
      {
        Log.Debug("null _jog");
        return;
      }
      if ( CurrentMode == InputDeviceMode.PLAYBACK )
      {
        // The lights are cleared before the player light is set.
        _jog.JogLightOnOff( KBD5000Data.Preset.OFF );
        _jog.JogLightOnOff( KBD5000Data.Preset.PLAYER_LIGHT );
      }
      else if ( CurrentMode == InputDeviceMode.CALL_UP )
      {
        _jog.JogLightOnOff( KBD5000Data.Preset.PRESET5_LIGHT );
      }
      else if ( CurrentMode == InputDeviceMode.CALL_UP_CELL_ON )
      {
        _jog.JogLightOnOff( KBD5000Data.Preset.PRESET6_LIGHT );
      }
      else if ( CurrentMode == InputDeviceMode.DATE_PICKER )
      {
        _jog.JogLightOnOff( KBD5000Data.Preset.PRESET7_LIGHT );
      }
      else if ( CurrentMode == InputDeviceMode.DIALOG_ENTER )
      {
        _jog.JogLightOnOff( KBD5000Data.Preset.PRESET8_LIGHT );
      }
      else // Live
      {
        _jog.JogLightOnOff( KBD5000Data.Preset.OFF );
      }
    }

    /// <summary>
    /// Unregisters from the messenger first so that no message arrives during disposal.
    /// </summary>
    public override void Shutdown()
    {
      _messenger.Unregister( this );
      DeviceChangeNotifier.Stop();
      _clockButtonLongPushTimer.Dispose();
      var disposableJog = _jog as IDisposable;
      if ( disposableJog != null )
      {
        disposableJog.Dispose();
        _jog = null;
      }
      _jogShuttleDelayer.Dispose();
      _gate.Dispose();
    }

    private void KBD5000JogInputDeviceMessageReceived( KBD5000JogInputDeviceMessage msg )
    {
      HandleMessage( msg ).RunAsync();
    }

    /// <summary>
    /// MimicTwistDirectionBackward switches to playback if needed, then takes one backward step.
    /// </summary>
    private async Task HandleMessage( KBD5000JogInputDeviceMessage msg )
    {
      switch ( msg.Command )
      {
        case KBD5000JogInputDeviceMessage.CommandType.MimicTwistDirectionBackward:
          if ( CurrentMode != InputDeviceMode.PLAYBACK )
          {
            await DeviceManager.TogglePlayback();
          }
          HandleJogStep( TwistDirection.BACKWARD );
          break;
      }
    }
  }
}
