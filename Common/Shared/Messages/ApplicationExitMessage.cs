namespace Dranetia.Phoenix.Shared.Messages
{
    /// <summary>
    /// Sent when the application is shutting down, so view models release what they hold.
    /// </summary>
    public class ApplicationExitMessage
    {
    }
}
