namespace Dranetia.Phoenix.UI.Tucson.Core.Messages
{
    /// <summary>
    /// The engine lowered the quality of a video, e.g. for lack of bandwidth.
    /// </summary>
    public class VideoDegradedMessage
    {
        public VideoDegradedMessage(string currentVideoQuality)
        {
            CurrentVideoQuality = currentVideoQuality;
        }

        public string CurrentVideoQuality { get; }
    }
}
