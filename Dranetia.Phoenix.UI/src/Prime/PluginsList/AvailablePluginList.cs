/*
 * Fills a bindable list of plugin metadata in the background when the object is built. The
 * constructor creates the empty AvailablePlugins collection and starts PopulateAvailablePlugins,
 * which adds each plugin returned by the factory's DiscoverPlugins and logs any failure as a
 * warning.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.PluginHost.Host;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    public class AvailablePluginList
    {
        private readonly IPluginFactory _pluginManager;

        public AvailablePluginList(IPluginFactory pluginFactory)
        {
            AvailablePlugins = new ObservableCollection<PluginMetaData>();
            _pluginManager = pluginFactory;
            // A constructor cannot await, so the population task is handed to
            // TaskExtensions.RunAsync; AvailablePlugins starts empty and fills in later.
            Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync(PopulateAvailablePlugins());
        }

        public ObservableCollection<PluginMetaData> AvailablePlugins { get; }

        private async Task PopulateAvailablePlugins()
        {
            // If discovery throws, the collection stays empty. If a failure happens partway
            // through, the plugins already added stay in the list.
            try
            {
                foreach (var plugin in await _pluginManager.DiscoverPlugins())
                    AvailablePlugins.Add(plugin);
            }
            catch (System.Exception e)
            {
            Log.WarnException("Error Loading Plugins List", e);
            }
        }
    }
}
