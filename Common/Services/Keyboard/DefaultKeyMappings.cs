using System.Collections.Generic;
using System.Windows.Input;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// The keyboard shortcuts the client starts with: each action a user can bind, with its keys
    /// (None for the actions that have no default keys).
    /// </summary>
    public static class DefaultKeyMappings
    {
        /// <summary>
        /// Defaults never share a combination: the arrows alone step frames or change speed, with
        /// Control they change clip, with Shift they jump 30 seconds. Each bindable action has an
        /// entry, None when it has no default keys.
        /// </summary>
        public static IReadOnlyDictionary<PhoenixAction, KeyCombination> GetKeyboardDefaults()
        {
            // Built anew on every call, so a change made by one caller never reaches the next.
            return new Dictionary<PhoenixAction, KeyCombination>
            {
                { PhoenixAction.PlayPause, new KeyCombination(Key.Space, ModifierKeys.None) },
                { PhoenixAction.NextFrame, new KeyCombination(Key.Right, ModifierKeys.None) },
                { PhoenixAction.PreviousFrame, new KeyCombination(Key.Left, ModifierKeys.None) },
                { PhoenixAction.FastForward, new KeyCombination(Key.Up, ModifierKeys.None) },
                { PhoenixAction.FastReverse, new KeyCombination(Key.Down, ModifierKeys.None) },
                { PhoenixAction.NextClip, new KeyCombination(Key.Right, ModifierKeys.Control) },
                { PhoenixAction.PreviousClip, new KeyCombination(Key.Left, ModifierKeys.Control) },
                { PhoenixAction.Jump30SecondsForward, new KeyCombination(Key.Right, ModifierKeys.Shift) },
                { PhoenixAction.Jump30Seconds, new KeyCombination(Key.Left, ModifierKeys.Shift) },
                { PhoenixAction.FullScreen, new KeyCombination(Key.F11, ModifierKeys.None) },
                { PhoenixAction.Back, new KeyCombination(Key.Escape, ModifierKeys.None) },
                { PhoenixAction.DigitalPtzMode, new KeyCombination(Key.D, ModifierKeys.Control) },
                { PhoenixAction.TakeSnapshot, new KeyCombination(Key.S, ModifierKeys.Control) },
                { PhoenixAction.MultiUpMode, new KeyCombination(Key.M, ModifierKeys.Control) },
                { PhoenixAction.MoveTiltUp, KeyCombination.None },
                { PhoenixAction.MoveTiltDown, KeyCombination.None },
                { PhoenixAction.MovePanLeft, KeyCombination.None },
                { PhoenixAction.MovePanRight, KeyCombination.None },
                { PhoenixAction.CameraSpeed25, KeyCombination.None },
                { PhoenixAction.CameraSpeed50, KeyCombination.None },
                { PhoenixAction.CameraSpeed75, KeyCombination.None },
                { PhoenixAction.NewPTZActivityLevel, KeyCombination.None },
                { PhoenixAction.ToggleDwellMode, KeyCombination.None },
                { PhoenixAction.ToggleAutoPan, KeyCombination.None },
                { PhoenixAction.ToggleCancelIdleAutomation, KeyCombination.None },
                { PhoenixAction.GoToLive, KeyCombination.None },
                { PhoenixAction.ReversePlay, KeyCombination.None },
                { PhoenixAction.ForwardPlay, KeyCombination.None },
                { PhoenixAction.Pause, KeyCombination.None },
                { PhoenixAction.RewindHalfSpeed, KeyCombination.None },
                { PhoenixAction.FastForwardHalfSpeed, KeyCombination.None },
                { PhoenixAction.RewindQuarterSpeed, KeyCombination.None },
            };
        }
    }
}
