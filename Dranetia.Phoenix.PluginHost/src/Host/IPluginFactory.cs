/*
 * Discovers plugin metadata and creates plugin instances from it. Creation takes window handles as
 * ints and a saved state string, and can be cancelled by token. Lookups return an Option, so
 * callers must handle a missing plugin. It also reports which map plugins are loaded, and it is
 * disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces.Custom;
using Functional.Option;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.PluginHost.Host.Core.Discovery;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface IPluginFactory : IDisposable
    {
        Task<ISet<PluginMetaData>> DiscoverPlugins();

        Task<PluginModel> CreateNewInstance(int ownerWindowHandle,
            int hwnd,
            int hwndVideo,
            PluginMetaData pluginMetaData,
            string savedState,
            IPluginRequestAssistant assistant,
            CancellationToken token);

        Option<PluginMetaData> Get(ISerPlugin serPlugin);

        Option<PluginMetaData> Get(string id, string key);

        bool IsMapLoaded { get; }

        bool IsStreetMapLoaded { get; }

        bool IsVxMapsLoaded { get; }
    }
}
