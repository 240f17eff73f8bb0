/*
 * A key message wrapping a WPF KeyGesture; the one-argument constructor defaults the press type to
 * KeyDown, while the other takes it explicitly.
 */
using System.Windows.Input;

using Dranetia.Phoenix.Services.Keyboard;

namespace Dranetia.Phoenix.UI.Messages
{
    public class GlobalKeybindingCommandMessage : KeyMessageBase
    {
        public GlobalKeybindingCommandMessage(KeyGesture gesture) : base(KeyPressType.KeyDown)
        {
            Gesture = gesture;

        }

        public GlobalKeybindingCommandMessage(KeyGesture gesture, KeyPressType pressType) : base(pressType)
        {
            Gesture = gesture;
        }

        public KeyGesture Gesture{get; set;}
    }
}
