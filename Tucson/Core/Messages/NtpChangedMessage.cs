namespace Dranetia.Phoenix.UI.Tucson.Core.Messages
{
    /// <summary>
    /// The NTP server the workstation (and its decoders) take their time from changed.
    /// </summary>
    public class NtpChangedMessage
    {
        public NtpChangedMessage(string ntpServer)
        {
            NtpServer = ntpServer;
        }

        public string NtpServer { get; }
    }
}
