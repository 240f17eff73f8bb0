// Stand-in for the video management server's client SDK (Dranetia.Serenity): an export (recorded video packed for download) of a system.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExport
    {
        string Id { get; }
        string SystemId { get; }
        string Name { get; set; }
        string Owner { get; }
        string ExportPath { get; set; }
        ExportStatus Status { get; set; }
        DateTime Initiated { get; set; }
        DateTime Completed { get; set; }
        float PercentComplete { get; set; }
        int Remaining { get; set; }
        int Size { get; set; }
        bool Protected { get; }
        bool CanDelete { get; }
        bool HasDownloadExportPermission { get; }
        bool HasStreamExportPermission { get; }
        IList<ISerExportClip> ExportClips { get; }
        ISerExportEmbeddedResources EmbeddedResources { get; }
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
        Task<bool> RestoreExportAsync();
        Task<HttpStatusCode> TrashExportAsync();
        Task<string> GetPassword();
        Task<SerExportStream> GetExportStream();
        void DownloadExportAsync(string filePath, ISerDownloadCallbacks callbacks);
    }
}
