using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    /// <summary>
    /// Per-format clip parser; Clips holds the result after Open completes.
    /// </summary>
    public interface IClipFileParser
    {
        List<ClipMetadata> Clips { get; }

        /// <summary>
        /// Opens the file and retrieves metdata for each clip
        /// </summary>
        /// <param name="info">FileInfo of media file</param>
        /// <returns>A task which completes when metadata has been determined.</returns>
        Task Open( FileInfo info );
    }
}
