// Stand-in for the video management server's client SDK (Dranetia.Serenity): the recording lock of a bookmark.
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerBookmarkLock
    {
        bool Enabled { get; set; }
        string StartTime { get; set; }
        string EndTime { get; set; }
        Task<SerenityResponse> SaveAsync();
    }
}
