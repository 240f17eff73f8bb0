// Stand-in for the video management server's client SDK (Dranetia.Serenity): the maps of every connected system.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDrawingRepository
    {
        Task<IList<ISerDrawing>> GetDrawingsAsync();
        Task<IList<ISerDrawing>> GetDrawingsWithResource(string resourceId, string systemId);
    }
}
