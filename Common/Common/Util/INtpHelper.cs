using System;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// The workstation's time source: the NTP server Windows is set to, and the time an NTP server gives.
    /// </summary>
    public interface INtpHelper
    {
        /// <summary>
        /// The first NTP server of the Windows time service's settings; empty when none is set.
        /// </summary>
        string GetWindowsNtpServer();

        /// <summary>
        /// The UTC time the server answers with; null when it does not answer.
        /// </summary>
        DateTime? GetNtpTime(string ntpServer);
    }
}
