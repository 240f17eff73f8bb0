namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// The acknowledgement states an event's AckState string takes.
    /// </summary>
    public static class AckState
    {
        public const string ack_needed = "ack_needed";
        public const string acked = "acked";
        public const string auto_acked = "auto_acked";
        public const string silenced = "silenced";
    }
}
