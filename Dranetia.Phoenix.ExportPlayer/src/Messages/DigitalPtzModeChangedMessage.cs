/*
 * Messenger payload that carries whether digital PTZ mode is now on; the value is set once in the
 * constructor and cannot be changed afterwards.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.ExportPlayer.Messages
{
    public class DigitalPtzModeChangedMessage : MessageBase
    {

        public DigitalPtzModeChangedMessage(bool isDigitalPtzMode)
        {
            IsDigitalPtzMode = isDigitalPtzMode;
        }

        public bool IsDigitalPtzMode { get; private set; }
    }
}
