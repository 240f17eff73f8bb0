// Stand-in for the video management server's client SDK (Dranetia.Serenity): a bookmark on a data source's recording.
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerBookmark
    {
        string Id { get; }
        string Name { get; set; }
        string Description { get; set; }
        string Time { get; set; }
        string GroupID { get; set; }
        string DataSourceID { get; }
        string OwnerUpn { get; }
        bool CanEdit { get; }
        bool CanDelete { get; }
        ISerBookmarkLock Lock { get; }
        Task<ISerDataSource> GetDataSourceAsync();
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
    }
}
