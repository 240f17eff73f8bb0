using System;
using System.IO;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.ExportPlayer.Services.MKVParser
{
    /// <summary>
    /// Reads media metadata; the properties are valid only after Open has completed without
    /// throwing.
    /// </summary>
    public interface IMKVParser
    {
        /// <summary>
        /// Duration of media file.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// The amount of time since the Unix/Posix epoch time, which would be January 1, 1970
        /// This property is only available for .raw media files
        /// </summary>
        TimeSpan SinceEpoch { get; }

        /// <summary>
        /// Flag for determining if media contains audio.
        /// </summary>
        bool HasAudio { get; }


        /// <summary>
        /// Opens a media file to get metadata.
        /// Will throw an exception if the task could not be completed.
        /// </summary>
        /// <param name="info">FileInfo of media file.</param>
        /// <returns>A task which completes when metadata has been determined.</returns>
        Task Open( FileInfo info );
    }
}
