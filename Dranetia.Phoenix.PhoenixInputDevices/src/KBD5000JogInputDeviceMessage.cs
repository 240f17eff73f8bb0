/*
 * Carries one jog command through the MvvmLight messenger; the only command defined mimics a
 * backward twist direction.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.PhoenixInputDevices
{
    public class KBD5000JogInputDeviceMessage : MessageBase
    {
        public enum CommandType
        {
            MimicTwistDirectionBackward
        }

        public CommandType Command { get; }

        public KBD5000JogInputDeviceMessage(CommandType command)
        {
            Command = command;
        }
    }
}
