using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser
{
    /// <summary>
    /// Parses an export file with the parser its extension calls for (ParserFactory).
    /// </summary>
    public class FileParser : IFileParser
    {
        public List<ClipMetadata> Clips { get; private set; } = new List<ClipMetadata>();

        public async Task Open(FileInfo info)
        {
            // Reset before parsing, so a failed parse leaves an empty list rather than the
            // previous file's clips.
            Clips = new List<ClipMetadata>();
            IClipFileParser parser = ParserFactory.GetParser(info);
            if (parser == null)
            {
                throw new NotSupportedException($"No parser for {info.Name}");
            }
            await parser.Open(info);
            // Takes the parser's own list instance.
            Clips = parser.Clips;
        }
    }
}
