namespace Dranetia.Phoenix.UI.Playback.Clips
{
    /// <summary>
    /// This message is sent via WeakEventManager when a Clip is successfully added. The DataSourceID
    /// contained in the message is the unique ID of the source used to create the clip (either
    /// a camera ID, or a monitor ID if a clip was made from a multicell monitor).
    /// </summary>
    public class ClipAddedMessage
    {
        /// <summary>
        /// dataSourceID is the camera ID, or the monitor ID for a clip from a multicell monitor.
        /// </summary>
        public ClipAddedMessage(string dataSourceID)
        {
            DataSourceID = dataSourceID;
        }

        public string DataSourceID { get; set; }
    }
}
