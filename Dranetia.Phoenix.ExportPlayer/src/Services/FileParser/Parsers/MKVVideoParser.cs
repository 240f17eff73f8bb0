/*
 * Turns a single MKV file into one clip. The MKV parser is opened first; its SinceEpoch offset
 * then gives the start time and its Duration gives the end time.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.MKVParser;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    class MKVVideoParser : ParserBase
    {
        private readonly IMKVParser _mkvParser;
        public MKVVideoParser(IMKVParser mkvParser)
        {
            _mkvParser = mkvParser;
        }

        public async override Task Open(FileInfo info)
        {
            await _mkvParser.Open(info);

            var clip = new ClipMetadata
            {
                FileInfo = info,
                RenderPipeline = ClipMetadata.RenderType.Standard,
                StartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(_mkvParser.SinceEpoch.TotalMilliseconds)
            };
            // A SinceEpoch of 1000 ms and a Duration of 500 ms give a start 1 s and an end 1.5 s
            // after the Unix epoch, in UTC.
            clip.EndTime = clip.StartTime.AddMilliseconds(_mkvParser.Duration.TotalMilliseconds);
            clip.HasAudio = _mkvParser.HasAudio;

            Clips.Add(clip);
        }
    }
}
