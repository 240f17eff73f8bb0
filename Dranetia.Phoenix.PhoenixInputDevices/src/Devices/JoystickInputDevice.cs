/*
 * Abstract joystick device that turns filtered axis readings into playback, navigation and
 * date-picker commands on the device manager. Each helper reads one sample and compares each axis
 * with its midpoint. X and Y give direction or stepping, and Z gives speed or jumps.
 */
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
  public abstract class JoystickInputDevice : InputDevice
  {
    public JoystickInputDevice( IInputDeviceManager deviceManager ) : base(deviceManager)
    {
    }

    /// <summary>
    /// Y below the midpoint plays and above pauses; a centred Y sends nothing, so the current play
    /// state holds.
    /// </summary>
    protected void UpdatePlayPause( IJoystickData joystickData )
    {
      if ( joystickData.IsFilteredYBelowMidpoint() )
      {
        GetPlaybackModeInput().Play();
      }
      else if ( joystickData.IsFilteredYAboveMidpoint() )
      {
        GetPlaybackModeInput().Pause();
      }
    }

    protected void StepBackForward( IJoystickData joystickData)
    {
      if ( joystickData.IsFilteredXBelowMidpoint() )
      {
        GetPlaybackModeInput().StepBack();
      }
      else if ( joystickData.IsFilteredXAboveMidpoint() )
      {
        GetPlaybackModeInput().StepForward();
      }
    }

    /// <summary>
    /// Z sets the speed direction. This is the only playback axis that acts when centred: it stops
    /// any speed auto-increment.
    /// </summary>
    protected void AdjustPlaybackSpeed( IJoystickData joystickData, bool allowFractionalSpeeds = false, bool autoIncrement = true )
    {
      if ( joystickData.IsFilteredZBelowMidpoint() )
      {
        GetPlaybackModeInput().SpeedReverse( allowFractionalSpeeds, autoIncrement );
      }
      else if ( joystickData.IsFilteredZAboveMidpoint() )
      {
        GetPlaybackModeInput().SpeedForward( allowFractionalSpeeds, autoIncrement );
      }
      else if ( joystickData.IsFilteredZEqualToMidpoint() )
      {
        GetPlaybackModeInput().StopSpeedAutoIncrement();
      }
    }

    /// <summary>
    /// All three checks run on the same sample in this order, so one reading can step, change play
    /// state and adjust speed together. For example, X and Y both above the midpoint give
    /// StepForward, then Pause.
    /// </summary>
    protected void HandlePlaybackControl( IJoystickData joystickData, bool allowFractionalSpeeds, bool autoIncrement = true )
    {
      StepBackForward( joystickData );
      UpdatePlayPause( joystickData );
      AdjustPlaybackSpeed( joystickData, allowFractionalSpeeds, autoIncrement );
    }

    /// <summary>
    /// The axes are checked independently, so a diagonal sends both a horizontal and a vertical
    /// command. NavigateStop is sent only when X and Y are both centred.
    /// </summary>
    protected void HandleNavigationControl( IJoystickData joystickData )
    {
      if ( joystickData.IsFilteredXBelowMidpoint() )
      {
        GetNavigationModeInput().NavigateLeft();
      }
      else if ( joystickData.IsFilteredXAboveMidpoint() )
      {
        GetNavigationModeInput().NavigateRight();
      }

      // Y below the midpoint maps to NavigateUp, and above to NavigateDown.
      if ( joystickData.IsFilteredYBelowMidpoint() )
      {
        GetNavigationModeInput().NavigateUp();
      }
      else if ( joystickData.IsFilteredYAboveMidpoint() )
      {
        GetNavigationModeInput().NavigateDown();
      }

      if ( joystickData.IsFilteredXEqualToMidpoint()
        && joystickData.IsFilteredYEqualToMidpoint() )
      {
        GetNavigationModeInput().NavigateStop();
      }
    }

    /// <summary>
    /// Uses the same X/Y scheme as navigation, plus Z for jumps. DatePickerStop ignores Z, so a
    /// deflected Z with X and Y centred sends both a jump and a stop.
    /// </summary>
    protected void HandleDatePickerControl( IJoystickData joystickData )
    {
      if ( joystickData.IsFilteredXBelowMidpoint() )
      {
        GetDatePickerModeInput().DatePickerLeft();
      }
      else if ( joystickData.IsFilteredXAboveMidpoint() )
      {
        GetDatePickerModeInput().DatePickerRight();
      }

      if ( joystickData.IsFilteredYBelowMidpoint() )
      {
        GetDatePickerModeInput().DatePickerUp();
      }
      else if ( joystickData.IsFilteredYAboveMidpoint() )
      {
        GetDatePickerModeInput().DatePickerDown();
      }

      if ( joystickData.IsFilteredZBelowMidpoint() )
      {
        GetDatePickerModeInput().DatePickerJumpLeft();
      }
      else if ( joystickData.IsFilteredZAboveMidpoint() )
      {
        GetDatePickerModeInput().DatePickerJumpRight();
      }

      if ( joystickData.IsFilteredXEqualToMidpoint()
        && joystickData.IsFilteredYEqualToMidpoint() )
      {
        GetDatePickerModeInput().DatePickerStop();
      }
    }
  }
}
