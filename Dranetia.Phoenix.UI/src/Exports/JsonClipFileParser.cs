using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Writes the clip list file that the export player reads (a "clips" array of name, urls, render type,
    /// times and data source ids).
    /// </summary>
    public static class JsonClipFileParser
    {
        public static string Serialize(List<ClipMetadata> clips)
        {
            var file = new
            {
                clips = clips.Select(clip => new
                {
                    name = clip.Name,
                    audioUrl = clip.AudioUrl,
                    videoUrl = clip.VideoUrl,
                    renderType = clip.RenderPipeline.ToString().ToLowerInvariant(),
                    startTime = clip.StartTime,
                    endTime = clip.EndTime,
                    video_data_source_id = clip.VideoDataSourceId,
                    audio_data_source_id = clip.AudioDataSourceId
                }).ToArray()
            };
            return JsonConvert.SerializeObject(file);
        }
    }
}
