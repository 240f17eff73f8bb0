/*
 * Reads an M3U playlist, where each line is a clip file name relative to the playlist's folder,
 * and probes each file with the MKV parser for its duration and audio. Every clip gets standard
 * rendering and a start at the Unix epoch, so its times are offsets from the epoch, not wall-clock
 * times.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.MKVParser;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    public class M3UParser : ParserBase
    {
        private readonly IMKVParser _mkvParser;
        public M3UParser(IMKVParser mkvParser)
        {
            _mkvParser = mkvParser;

        }

        public override async Task Open(FileInfo info)
        {
            using (var playlistReader = new StreamReader(info.FullName))
            {
                string clipName;
                while ((clipName = playlistReader.ReadLine()) != null)
                {
                    var clipFileInfo = new FileInfo(Path.Combine(info.DirectoryName, clipName));

                    // A missing file ends the whole read: clips already added stay, and the
                    // remaining lines are skipped.
                    if (!clipFileInfo.Exists)
                    {
                        Log.WarnFormat1("Error unzipping clip file: {0}", clipFileInfo.FullName);
                        return;
                    }

                    // The same MKV parser is reopened for every line, so its Duration and HasAudio
                    // have to be read before the next Open.
                    await _mkvParser.Open(clipFileInfo);

                    var clip = new ClipMetadata { FileInfo = clipFileInfo, RenderPipeline = ClipMetadata.RenderType.Standard, StartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) };
                    // A 90-second file gets an end time 90 s after its epoch start.
                    clip.EndTime = clip.StartTime.AddMilliseconds(_mkvParser.Duration.TotalMilliseconds);
                    clip.HasAudio = _mkvParser.HasAudio;

                    Clips.Add(clip);
                }
            }
        }
    }
}
