namespace Dranetia.Phoenix.Common.Messages
{
    /// <summary>
    /// Sent when the decoders of the workstation finished updating.
    /// </summary>
    public class SystemUpdatesFinishedMessage
    {
    }
}
