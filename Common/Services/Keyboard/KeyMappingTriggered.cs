using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// Sent when a key bound to an action is pressed or released.
    /// </summary>
    public class KeyMappingTriggered : KeyMessageBase
    {
        public KeyMappingTriggered(PhoenixAction action, KeyPressType pressType)
            : base(pressType)
        {
            Action = action;
        }

        public PhoenixAction Action { get; }
    }
}
