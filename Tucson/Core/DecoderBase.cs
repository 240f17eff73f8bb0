namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// A decoder of the video engine, as its messages name it.
    /// </summary>
    public class DecoderBase
    {
        public DecoderBase(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// The monitor the decoder shows video on.
        /// </summary>
        public Configuration.MonitorInfo Monitor { get; set; }
    }
}
