/*
 * Chooses a clip parser by file extension, ignoring case, and resolves it from the service locator
 * so that the parser's MKV parser dependency is injected.
 */
using CommonServiceLocator;
using System.IO;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    static class ParserFactory
    {
        public static IClipFileParser GetParser(FileInfo info)
        {
            IClipFileParser parser = null;

            if (info.FullName.ToLowerInvariant().EndsWith(".m3u"))
            {
                parser = ServiceLocator.Current.GetInstance<M3UParser>();
            }
            else if (info.FullName.ToLowerInvariant().EndsWith(".json"))
            {
                parser = ServiceLocator.Current.GetInstance<JsonClipFileParser>();
            }
            else if (info.FullName.ToLowerInvariant().EndsWith(".mkv"))
            {
                parser = ServiceLocator.Current.GetInstance<MKVVideoParser>();
            }
            // Any other extension, such as .mp4, returns null.
            return parser;
        }
    }
}
