using System;

using Dranetia.Phoenix.Services.Keyboard;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Arrow-key message whose direction is a flag set, so one message can carry a diagonal.
    /// </summary>
    public class ArrowKeyMessage : KeyMessageBase
    {
       
        // Operations on flags.
        // Combine flags with bitwise or: UP|LEFT
        // Check for a flag with bitwise and: rvalue & (bitmask)
        // Switch statements don't work for bitmasks.
        // https://stackoverflow.com/questions/11501943/flags-enum-switch-statement-shorthand
        [Flags]
        public enum DIRECTION
        {
            /// <summary>
            /// Powers of two so directions combine without overlap, e.g. UP|LEFT is 5.
            /// </summary>
            LEFT = 1,
            RIGHT  = 2,
            UP  = 4,
            DOWN = 8
        }
        public DIRECTION Direction { get; set; }

        /// <summary>
        /// Shortcut for a key-down press.
        /// </summary>
        public ArrowKeyMessage(DIRECTION direction) : base(KeyPressType.KeyDown)
        {
            Direction = direction;

        }

        public ArrowKeyMessage(DIRECTION direction, KeyPressType pressType) : base(pressType)
        {
            Direction = direction;
        }


    }
}
