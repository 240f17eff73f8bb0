using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    /// <summary>
    /// Base of the per-format parsers: Open adds the clips it finds to Clips.
    /// </summary>
    public abstract class ParserBase : IClipFileParser
    {
        public List<ClipMetadata> Clips { get; } = new List<ClipMetadata>();

        public abstract Task Open(FileInfo info);
    }
}
