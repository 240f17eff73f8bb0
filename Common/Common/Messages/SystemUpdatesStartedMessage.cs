namespace Dranetia.Phoenix.Common.Messages
{
    /// <summary>
    /// Sent when the decoders of the workstation begin updating.
    /// </summary>
    public class SystemUpdatesStartedMessage
    {
    }
}
