using System;
using System.IO;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// ClipMetadata is responsible for storing the FileInfo for the files that represent
    /// a video clip, along with human readble names, timing, and uri information.
    /// Once playback starts, the shuttlebox can be updated with timing information via the 
    /// customizeable formatting string.
    /// </summary>
    public class ClipMetadata
    {
        /// <summary>
        /// The FileInfo representing the location of the clip file on disk.
        /// </summary>
        public FileInfo FileInfo { get; set; }

        /// <summary>
        /// Gets/sets the human readable name of the clip (typically the name of the export).
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets/sets the Audio url representing the mp4 file on disk.
        /// <Remarks>The Uri portion of the url can be fully qualified or relative,
        /// and must match the format #clockTime(start=,end=).
        /// The start/end offsets are in a zero-based 24 hour decimal format.</Remarks>
        /// </summary>
        public string AudioUrl { get; set; }

        /// <summary>
        /// Gets/sets the video url representing the mp4 file on disk.
        /// <Remarks>The Uri portion of the url can be fully qualified or relative,
        /// and must match the format #clockTime(start=,end=).
        /// The start/end offsets are in a zero-based 24 hour decimal format.</Remarks>
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// The rendering pipeline associated with the video source for this clip
        /// </summary>
        /// <remarks>Currently this only applies to beta export clips that are being viewed by the client application</remarks>
        public RenderType RenderPipeline { get; set; }

        /// <summary>
        /// Gets the actual start time of the clip (MyDateTime).
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets the actual end time of the clip (MyDateTime).
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets/sets the datasource Id for the video stream (if it exists in the metadata).
        /// </summary>
        public string VideoDataSourceId { get; set; }

        /// <summary>
        /// Gets/sets the datasource Id for the audio stream (if it exists in the metadata).
        /// </summary>
        public string AudioDataSourceId { get; set; }

        /// <summary>
        /// Whether the clip has audio or not.
        /// </summary>
        public bool HasAudio { get; set; }

        /// <summary>
        /// The Panomorphic type of the source camera.
        /// </summary>
        public enum RenderType
        {
            /// Not pano.
            Standard,
            /// A Evolution/Multi-sensor panomorphic camera like the Sarix Value PTZ.
            Evolution,
            /// A Optera/Single-sensor panomorphic camera like the Adorama or SMT3.
            Optera,
            /// When a VX.Player clip type is added, Optera and Evolution and other currently supported Fisheye cameras will be present
            /// in this added clip type.
            Fisheye
        }
    }
}
