/*
 * An MvvmLight message carrying an IP address and port, both fixed at construction because their
 * setters are private.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class ConnectionLostMessage : MessageBase
    {
        public string IpAddress { get; private set; }

        public int Port { get;  private set; }

        public ConnectionLostMessage( string ipAddress, int port )
        {
            IpAddress = ipAddress;
            Port = port;
        }
    }
}
