// Stand-in for the video management server's client SDK (Dranetia.Serenity): the data sources of every connected system.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Serenity.Utils;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataSourceRepository
    {
        IEnumerable<ISerDataSource> Resources { get; }
        Task<ISerDataSource> GetDataSourceAsync(string id, bool forceRefresh = false);
        Task<ISerDataSource> GetDataSourceAsync(string id, string systemId, bool forceRefresh = false);
        Task<ISerDataSource> GetDataSourceByIpAsync(string ip, bool forceRefresh = false);
        /// <summary>
        /// Despite the Async name, returns an ObservableResult, not a Task.
        /// </summary>
        ObservableResult<ISerDataSource> GetAllDataSourcesAsync();
        Task<IList<ISerDataSource>> GetDataSourcesByTagAsync(IList<string> tagIds, bool forceRefresh = false);
        /// <summary>
        /// The token is optional; its default is CancellationToken.None, which never cancels.
        /// </summary>
        ObservableResult<ISerDataSource> Refresh(CancellationToken token = default);
        ISerDataSource FindNextDataSource(int number, int skip);
        ISerDataSource FindPreviousDataSource(int number, int skip);
    }
}
