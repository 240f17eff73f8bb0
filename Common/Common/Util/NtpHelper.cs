using System;
using System.Net;
using System.Net.Sockets;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Microsoft.Win32;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Reads the Windows time service's NTP server from the registry and asks NTP servers for the time
    /// (SNTP, UDP port 123).
    /// </summary>
    public class NtpHelper : INtpHelper, INtpClient
    {
        private const string W32TIME_PARAMETERS = @"SYSTEM\CurrentControlSet\Services\W32Time\Parameters";
        private const int NTP_PORT = 123;
        /// <summary>
        /// A receive that waits longer than 3 seconds throws, which ends in the catch and returns
        /// null.
        /// </summary>
        private const int TIMEOUT_MS = 3000;

        private readonly IRegistryUtils _registryUtils;

        public NtpHelper(IRegistryUtils registryUtils)
        {
            _registryUtils = registryUtils;
        }

        public string GetWindowsNtpServer()
        {
            // The value lists servers as "name,flags name2,flags"; the first name is used.
            var servers = _registryUtils.GetValue(RegistryHive.LocalMachine, W32TIME_PARAMETERS, "NtpServer");
            // A missing, empty or all-blank value means no server is set.
            if (string.IsNullOrWhiteSpace(servers))
            {
                return string.Empty;
            }

            // For example, "ntp1,0x9 ntp2,0x1" gives "ntp1". The blank check above guarantees at
            // least one entry.
            var first = servers.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
            var comma = first.IndexOf(',');
            return comma >= 0 ? first.Substring(0, comma) : first;
        }

        public DateTime? GetNtpTime(string ntpServer)
        {
            try
            {
                // 48 bytes is the NTP packet size. Every byte but the first stays zero.
                var request = new byte[48];
                request[0] = 0x1B; // version 3, client mode

                using (var client = new UdpClient())
                {
                    client.Client.ReceiveTimeout = TIMEOUT_MS;
                    // Connect on UDP only fixes the peer; a host name is resolved here.
                    client.Connect(ntpServer, NTP_PORT);
                    client.Send(request, request.Length);
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var answer = client.Receive(ref remote);
                    // A shorter answer cannot hold the transmit timestamp.
                    if (answer.Length < 48)
                    {
                        return null;
                    }

                    // Transmit timestamp: seconds and fraction since 1900-01-01, big-endian, at byte 40.
                    ulong seconds = (ulong)answer[40] << 24 | (ulong)answer[41] << 16 | (ulong)answer[42] << 8 | answer[43];
                    // The fraction counts units of 1/2^32 of a second.
                    ulong fraction = (ulong)answer[44] << 24 | (ulong)answer[45] << 16 | (ulong)answer[46] << 8 | answer[47];
                    // For example, fraction 0x80000000 gives 0x80000000 × 1000 / 2^32 = 500 ms.
                    // Since fraction is below 2^32, the product stays below 2^42.
                    var milliseconds = seconds * 1000 + fraction * 1000 / 0x100000000UL;
                    return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
                }
            }
            catch (Exception ex)
            {
                // Any failure (DNS, socket or timeout) is logged and reported as no answer.
                Log.DebugException(ex);
                return null;
            }
        }
    }
}
