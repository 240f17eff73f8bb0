/*
 * Reads a JSON clip manifest into ClipMetadata entries and writes clip lists back out in the same
 * shape. Open deserializes the whole file into JsonClips. For each clip it then resolves either a
 * file path relative to the manifest's folder or a pair of URLs, copies the times, maps the
 * render-type text to the enum and works out whether there is audio. Serialize goes the other way
 * through the same name table, so reading and writing share the lowercase names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.MKVParser;

namespace Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers
{
    public class JsonClipFileParser : ParserBase
    {
        private readonly IMKVParser _mkvParser;

        public JsonClipFileParser(IMKVParser mkvParser)
        {
            _mkvParser = mkvParser;
        }

        /// <summary>
        /// On read, names are matched as prefixes of the lowercased manifest value, so "Evolution"
        /// becomes "evolution", which starts with "evo" and maps to Evolution. No name is a prefix
        /// of another, so at most one entry matches.
        /// </summary>
        private static readonly Dictionary<ClipMetadata.RenderType, string> _renderTypeNames = new Dictionary<ClipMetadata.RenderType, string>
        {
            {ClipMetadata.RenderType.Standard, "standard"},
            {ClipMetadata.RenderType.Evolution, "evo"},
            {ClipMetadata.RenderType.Fisheye, "fisheye"},
            {ClipMetadata.RenderType.Optera, "optera"},
        };

        public override async Task Open(FileInfo info)
        {
            var clips = JsonConvert.DeserializeObject<JsonClips>(File.ReadAllText(info.FullName)).clips;
            foreach (var clip in clips)
            {
                var clipMetadata = new ClipMetadata();

                // A file name takes priority over URLs. A clip with neither gets no file, name or
                // URLs, but still gets its times and render type.
                if (clip.fileName != null)
                {
                    // File names are relative to the folder that holds the manifest.
                    clipMetadata.FileInfo = new FileInfo(Path.Combine(info.DirectoryName, clip.fileName));
                }
                else if (clip.videoUrl != null || clip.audioUrl != null)
                {
                    clipMetadata.Name = clip.name;
                    clipMetadata.VideoUrl = clip.videoUrl;
                    clipMetadata.AudioUrl = clip.audioUrl;
                }

                clipMetadata.StartTime = clip.startTime;
                clipMetadata.EndTime = clip.endTime;
                // When no name matches, FirstOrDefault returns a default pair whose Key is the
                // enum's default value. A null renderType throws at ToLowerInvariant.
                clipMetadata.RenderPipeline = _renderTypeNames.FirstOrDefault(x => clip.renderType.ToLowerInvariant().StartsWith(x.Value)).Key;
                
                // An audio source id in the manifest counts as proof of audio.
                clipMetadata.HasAudio = clip.audio_data_source_id != null;
                // if it's not specified in the manifest file (becuased we didn't know it at the time the mainfest was written) check the file directly.
                if (!clipMetadata.HasAudio && clip.video_data_source_id == null && _mkvParser != null)
                {
                    // Reached only when the manifest names neither data source; the MKV file is
                    // then opened so its own audio flag can be read.
                    await _mkvParser.Open(clipMetadata.FileInfo);
                    clipMetadata.HasAudio = _mkvParser.HasAudio;
                }

                // Clips comes from ParserBase and is filled in manifest order.
                Clips.Add(clipMetadata);
            }
        }

        /// <summary>
        /// Builds one JsonClip per ClipMetadata, in list order, and writes fileName as the full
        /// path rather than a relative one. A RenderPipeline value missing from the name table
        /// throws KeyNotFoundException at the dictionary lookup.
        /// </summary>
        public static string Serialize(List<ClipMetadata> clips)
        {
            var jsonClips = new JsonClips
            {
                clips = new JsonClip[clips.Count]
            };

            int i = 0;
            foreach (ClipMetadata clip in clips)
            {
                jsonClips.clips[i++] = new JsonClip
                {
                    name = clip.Name,
                    audioUrl = clip.AudioUrl,
                    videoUrl = clip.VideoUrl,
                    fileName = clip.FileInfo?.FullName,
                    renderType = _renderTypeNames[clip.RenderPipeline],
                    startTime = clip.StartTime,
                    endTime = clip.EndTime,
                    video_data_source_id = clip.VideoDataSourceId,
                    audio_data_source_id = clip.AudioDataSourceId,
                };
            }

            return JsonConvert.SerializeObject(jsonClips);
        }
    }

    /// <summary>
    /// Root object of the manifest, holding a single clips array.
    /// </summary>
    class JsonClips
    {
        public JsonClip[] clips { get; set; }
    }

    /// <summary>
    /// The property names are the JSON keys themselves, because Json.NET writes them unchanged when
    /// serializing.
    /// </summary>
    class JsonClip
    {
        public string name { get; set; }
        public string audioUrl { get; set; }
        public string videoUrl { get; set; }
        public string fileName { get; set; }
        public string renderType { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public string video_data_source_id { get; set; }
        public string audio_data_source_id { get; set; }
    }
}
