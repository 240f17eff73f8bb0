using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// A message sent for a key press or release.
    /// </summary>
    public class KeyMessageBase : MessageBase
    {
        public enum KeyPressType
        {
            KeyDown,
            KeyUp,
            Down = KeyDown,
            Up = KeyUp
        }

        public KeyMessageBase(KeyPressType pressType)
        {
            PressType = pressType;
        }

        public KeyPressType PressType { get; }

        /// <summary>
        /// Set by a receiver that acted on the key, so others leave it.
        /// </summary>
        public bool Handled { get; set; }
    }
}
