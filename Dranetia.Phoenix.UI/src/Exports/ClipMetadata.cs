using System;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// One clip of a streamed export as handed to the export player: names, urls, times and sources.
    /// </summary>
    public class ClipMetadata
    {
        public string Name { get; set; }

        public string AudioUrl { get; set; }

        public string VideoUrl { get; set; }

        public RenderType RenderPipeline { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string VideoDataSourceId { get; set; }

        public string AudioDataSourceId { get; set; }

        /// <summary>
        /// How the player renders the clip's stream.
        /// </summary>
        public enum RenderType
        {
            Unknown,
            MinRes,
            VideoOnly,
            Bricked
        }
    }
}
