// Stand-in for the video management server's client SDK (Dranetia.Serenity): the tags of every connected system.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerTagRepository
    {
        Task<IList<ISerTag>> GetAll(IList<string> systemIds = null);
        Task<IList<ISerTag>> Refresh(IList<string> systemIds = null);
        Task<IList<ISerTag>> Refresh(CancellationToken token);
        Task<IList<ISerTag>> GetAsync(IDictionary<string, string> queryParams, IList<string> systemIds = null);
        Task AddTag(string name, bool isGlobal, IList<ISerDataSource> dataSources, string systemId);
    }
}
