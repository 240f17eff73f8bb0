using System;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Asks an NTP server for the time.
    /// </summary>
    public interface INtpClient
    {
        /// <summary>
        /// The UTC time the server answers with; null when it does not answer.
        /// </summary>
        DateTime? GetNtpTime(string ntpServer);
    }
}
