using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Turns a server's host name into its IP address.
    /// </summary>
    public static class IpResolver
    {
        /// <summary>
        /// The IPv4 address of the host (else its first address); the address itself when it is one already or can't be
        /// resolved.
        /// </summary>
        public static string ResolveToIp(string address)
        {
            if (string.IsNullOrEmpty(address) || IPAddress.TryParse(address, out _))
            {
                return address;
            }
            try
            {
                var addresses = Dns.GetHostAddresses(address);
                var resolved = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
                return resolved?.ToString() ?? address;
            }
            catch (Exception)
            {
                return address;
            }
        }
    }
}
