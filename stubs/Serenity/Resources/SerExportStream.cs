// Stand-in for the video management server's client SDK (Dranetia.Serenity): an export prepared for streaming.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerExportStream
    {
        public ExportStreamStatus Status { get; set; } = ExportStreamStatus.NOT_PREPARED;
        public ExportStreamStatusReason? StatusReason { get; set; }
        public float PercentComplete { get; set; }
        public IList<ISerExportClip> ExportStreamClips { get; set; } = new List<ISerExportClip>();

        /// <summary>
        /// The stand-in holds no recorded video, so an export stream is never ready.
        /// </summary>
        public Task<bool> PrepareExportStreamAsync()
        {
            Status = ExportStreamStatus.UNAVAILABLE;
            StatusReason = ExportStreamStatusReason.DATA_UNRETRIEVABLE;
            return Task.FromResult(false);
        }

        public Task<bool> HaltExportStreamAsync()
        {
            Status = ExportStreamStatus.NOT_PREPARED;
            return Task.FromResult(true);
        }
    }
}
