namespace Dranetia.Phoenix.UI.Playback.Clips
{
    /// <summary>
    /// This message is sent via WeakEventManager when one or more Clips fail to save.
    /// </summary>
    public class ClipFailedMessage
    {
        /// <summary>
        /// dataSourceID names the source whose clip or clips failed to save.
        /// </summary>
        public ClipFailedMessage(string dataSourceID)
        {
            DataSourceID = dataSourceID;
        }

        public string DataSourceID { get; set; }
    }
}
