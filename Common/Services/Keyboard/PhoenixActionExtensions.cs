using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Services.Keyboard
{
    public static class PhoenixActionExtensions
    {
        /// <summary>
        /// Whether a user can bind keys to the action: every action with default keyboard
        /// mappings can.
        /// </summary>
        public static bool IsActionConfigurable(this PhoenixAction action)
        {
            return DefaultKeyMappings.GetKeyboardDefaults().ContainsKey(action);
        }

        /// <summary>
        /// Where the action's shortcut works: PTZ moves in PTZ mode, playback moves in playback,
        /// everything else everywhere.
        /// </summary>
        public static PhoenixActionContext GetContext(this PhoenixAction action)
        {
            switch (action)
            {
                case PhoenixAction.MoveTiltUp:
                case PhoenixAction.MoveTiltDown:
                case PhoenixAction.MovePanLeft:
                case PhoenixAction.MovePanRight:
                case PhoenixAction.CameraSpeed25:
                case PhoenixAction.CameraSpeed50:
                case PhoenixAction.CameraSpeed75:
                    return PhoenixActionContext.Ptz;
                case PhoenixAction.PlayPause:
                case PhoenixAction.ReversePlay:
                case PhoenixAction.ForwardPlay:
                case PhoenixAction.Pause:
                case PhoenixAction.NextFrame:
                case PhoenixAction.PreviousFrame:
                case PhoenixAction.FastForward:
                case PhoenixAction.FastReverse:
                case PhoenixAction.RewindHalfSpeed:
                case PhoenixAction.FastForwardHalfSpeed:
                case PhoenixAction.RewindQuarterSpeed:
                case PhoenixAction.NextClip:
                case PhoenixAction.PreviousClip:
                case PhoenixAction.Jump30Seconds:
                case PhoenixAction.Jump30SecondsForward:
                    return PhoenixActionContext.Playback;
                default:
                    return PhoenixActionContext.All;
            }
        }

        /// <summary>
        /// Whether the two contexts share a place where both shortcuts would work.
        /// </summary>
        public static bool Overlaps(this PhoenixActionContext context, PhoenixActionContext other)
        {
            return (context & other) != 0;
        }
    }
}
