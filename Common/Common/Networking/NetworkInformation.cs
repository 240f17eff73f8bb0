using System;
using System.Net;
using System.Net.Sockets;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;

namespace Dranetia.Phoenix.Common.Networking
{
    /// <summary>
    /// Finds the local address toward a server by letting the system route a UDP socket to it (nothing is sent).
    /// </summary>
    public class NetworkInformation : INetworkInformation
    {
        private const int ROUTE_PROBE_PORT = 443;

        public string GetIP(string serverAddress)
        {
            try
            {
                var host = serverAddress?.Split(':')[0];
                if (string.IsNullOrEmpty(host))
                {
                    return null;
                }
                if (!IPAddress.TryParse(IpResolver.ResolveToIp(host), out var address))
                {
                    return null;
                }
                using (var socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.Connect(address, ROUTE_PROBE_PORT);
                    return (socket.LocalEndPoint as IPEndPoint)?.Address.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return null;
            }
        }
    }
}
