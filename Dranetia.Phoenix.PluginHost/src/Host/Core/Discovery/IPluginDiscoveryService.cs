/*
 * Finds plugins asynchronously. It takes the CancellationTokenSource itself, not only a token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host.Core.Discovery
{
    public interface IPluginDiscoveryService
    {
        Task<IList<PluginStartupInfo>> DiscoverPlugins(CancellationTokenSource cancellationTokenSource);
    }
}
