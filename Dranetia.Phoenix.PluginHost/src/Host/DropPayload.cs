/*
 * Groups the data sources, plugins and maps to start together, keeping the lists passed in as they
 * are.
 */
using System.Collections.Generic;

using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public class DropPayload
    {
        public DropPayload(IList<IDataSourceStartInfo> dataSources, IList<IPluginStartInfo> plugins, IList<IMapStartInfo> maps)
        {
            DataSources = dataSources;
            Plugins = plugins;
            Maps = maps;
        }

        public IList<IDataSourceStartInfo> DataSources { get; }
        public IList<IPluginStartInfo> Plugins { get; }
        public IList<IMapStartInfo> Maps { get; }

        /// <summary>
        /// One shared instance whose lists are mutable, so anything added to them is seen by every
        /// holder of Empty.
        /// </summary>
        public static readonly DropPayload Empty = new DropPayload(new List<IDataSourceStartInfo>(), new List<IPluginStartInfo>(), new List<IMapStartInfo>());
    }
}
