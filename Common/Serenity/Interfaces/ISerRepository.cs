// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client's view of every connected system (kept in Common because it holds Phoenix's SystemModel).
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRepository
    {
        ISerenityConnectionStore ConnectionStore { get; }
        ISerTagRepository Tags { get; }
        ISerEventRepository Events { get; }
        ISerDataSourceRepository DataSources { get; }
        ISerBookmarkRepository Bookmarks { get; }
        ISerMonitorRepository Monitors { get; }
        ISerDrawingRepository Drawings { get; }
        ISerDeviceRepository Devices { get; }
        ISerSystem GetSystem(string systemId);
        /// <summary>
        /// Systems can be looked up by id or by SystemModel.
        /// </summary>
        ISerSystem GetSystem(SystemModel site);
        Task<bool> HasAddClientEventPermission(string systemId);
        /// <summary>
        /// systemId may be omitted; it then defaults to null.
        /// </summary>
        Task<bool> HasAddExportPermission(string systemId = null);
        /// <summary>
        /// HasPlaybackPermission and HasManageViewsPermission are synchronous, unlike the other
        /// permission checks.
        /// </summary>
        bool HasPlaybackPermission();
        string GetAuthToken(string systemId);
        Task<ISerExports> GetExportGlobalProperties(string systemId);
        Task<IList<ISerExport>> GetExportsAsync(bool trash = false);
        Task<ISerExportEstimate> GetExportEstimateAsync(ISerEstimateExportRequest estimateExportRequest, string systemId);
        Task<bool> HasAddExportToPermission(string systemId);
        Task<bool> HasAddEstimateExportRequestPermissionAsync(string systemId);
        Task<bool> HasCollabTabPermission();
        bool HasManageViewsPermission();
        /// <summary>
        /// Two AddExport overloads: one takes a plain export, the other an export-to request.
        /// </summary>
        Task<AddExportResultType> AddExport(ISerNewExport serNewExport);
        Task<AddExportResultType> AddExport(ISerNewExportTo serNewExportTo);
        Task<IList<ISerTag>> GetAllFolderTags();
        Task<List<ISerMember>> GetMembersAsync();
        Task<IList<ISerMonitorWalls>> GetMonitorWallsAsync();
        void ClearData();
    }
}
