using System.Net;
using System.Net.Sockets;

namespace Dranetia.Phoenix.Common.Networking
{
    public static class PortFinder
    {
        /// <summary>
        /// A loopback port that was free a moment ago: the system picks it, and it is released
        /// again at once.
        /// </summary>
        public static int GetFreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
