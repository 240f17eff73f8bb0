// Stand-in for the video management server's client SDK (Dranetia.Serenity): an export prepared for streaming; a stream asked for is preparing until its export is written, then ready.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerExportStream
    {
        private readonly SerExport _export;

        internal SerExportStream(SerExport export)
        {
            _export = export;
            ExportStreamClips = new List<ISerExportClip>(export.ExportClips);
            Refresh();
        }

        public ExportStreamStatus Status { get; set; }
        public ExportStreamStatusReason? StatusReason { get; set; }
        public float PercentComplete { get; set; }
        public IList<ISerExportClip> ExportStreamClips { get; set; }

        /// <summary>
        /// A failed export has no video to stream; any other is prepared as it is written.
        /// </summary>
        public Task<bool> PrepareExportStreamAsync()
        {
            if (_export.Status == ExportStatus.Failed)
            {
                Status = ExportStreamStatus.UNAVAILABLE;
                StatusReason = ExportStreamStatusReason.DATA_UNRETRIEVABLE;
                return Task.FromResult(false);
            }
            _export.StreamRequested = true;
            Refresh();
            return Task.FromResult(true);
        }

        public Task<bool> HaltExportStreamAsync()
        {
            _export.StreamRequested = false;
            Refresh();
            return Task.FromResult(true);
        }

        private void Refresh()
        {
            if (!_export.StreamRequested)
            {
                Status = ExportStreamStatus.NOT_PREPARED;
                PercentComplete = 0;
                return;
            }
            Status = _export.Status == ExportStatus.Successful ? ExportStreamStatus.READY : ExportStreamStatus.PREPARING;
            PercentComplete = _export.PercentComplete;
        }
    }
}
