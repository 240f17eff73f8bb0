/*
 * Turns data sources, bookmarks, plugins and maps into launch-content objects typed as object, so
 * callers only need the advertised payload types. Each public Get hands off to a private
 * GetInternal overload. That overload rejects null and builds a data-source, content-plugin,
 * overlay-plugin or map entry carrying the identifiers from its input. Every entry gets a new
 * empty ReservedParams dictionary. Plugin entries also get the plugin name when it has a value.
 */
using System;
using System.Collections.Generic;

using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public class LaunchContentFactory : ILaunchContentFactory
    {
        /// <summary>
        /// The payload types the list Get and the single-item Get methods produce, so a consumer
        /// can handle their object results without knowing these classes.
        /// </summary>
        public Type GenericPayloadType => typeof(LaunchContent);

        public Type GenericPayloadListType => typeof(IList<LaunchContent>);

        /// <summary>
        /// Builds one data-source entry per input in list order, so three sources give a three-item
        /// list. A null list, or any null element, throws ArgumentNullException.
        /// </summary>
        public object Get(IList<ISerDataSource> dataSources)
        {
            if (dataSources == null)
            {
                throw new ArgumentNullException();
            }

            IList<LaunchContent> list = new List<LaunchContent>();
            foreach (ISerDataSource datasource in dataSources)
            {
                LaunchDataSource launchDataSource = GetInternal(datasource);
                list.Add(launchDataSource);
            }
            return list;
        }

        public object Get(ISerDataSource dataSource)
        {
            return GetInternal(dataSource);
        }

        public object Get(IBookmark bookmark)
        {
            return GetInternal(bookmark);
        }

        public object Get(ISerPlugin plugin)
        {
            return GetInternal(plugin);
        }

        public object Get(IPluginStartInfo plugin)
        {
            return GetInternal(plugin);
        }

        public object Get(IMapStartInfo mapStartInfo)
        {
            return GetInternal(mapStartInfo);
        }

        private LaunchDataSource GetInternal(ISerDataSource dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException();
            }

            // The ID is stored as its string form, and no start time is set, unlike the bookmark
            // case.
            var ldatasource = new LaunchDataSource
                {
                    DataSourceId = dataSource.ID.ToString()
                };
            ldatasource.ReservedParams = new Dictionary<string, string>();
            return ldatasource;
        }

        private LaunchContent GetInternal(IBookmark bookmark)
        {
            if (bookmark == null)
            {
                throw new ArgumentNullException();
            }

            // A bookmark yields the same entry type as a data source, with the bookmark's time as
            // the UTC start time.
            var ldatasource = new LaunchDataSource
                {
                    DataSourceId = bookmark.DataSourceId,                    
                    StartTimeUtc = bookmark.Time
                };
            ldatasource.ReservedParams = new Dictionary<string, string>();
            return ldatasource;
        }

        private LaunchContent GetInternal(ISerPlugin plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException();
            }

            LaunchContent launchContent = null;
            // Any plugin not flagged as an overlay is treated as content, so this path never
            // rejects a plugin.
            if (plugin.IsOverlay)
            {
                launchContent = GetLaunchOverlayPlugin(plugin);
            }
            else
            {
                launchContent = GetLaunchContentPlugin(plugin);
            }
            // Replaces the dictionary the helper set, so the result always ends up with an empty
            // one.
            launchContent.ReservedParams = new Dictionary<string, string>();
            // The name is left unset when HasValue is false for it.
            if (plugin.Name.HasValue())
            {
                launchContent.SetPluginName(plugin.Name);
            }
            return launchContent;
        }

        private LaunchContentPlugin GetLaunchContentPlugin(ISerPlugin plugin)
        {
            LaunchContentPlugin launchContentPlugin = new LaunchContentPlugin
            {
                PluginId = plugin.PluginID,
                PluginKey = plugin.PluginKey
            };
            launchContentPlugin.ReservedParams = new Dictionary<string, string>();
            return launchContentPlugin;
        }

        private LaunchOverlayPlugin GetLaunchOverlayPlugin(ISerPlugin plugin)
        {
            LaunchOverlayPlugin launchContentPlugin = new LaunchOverlayPlugin
            {
                PluginId = plugin.PluginID,
                PluginKey = plugin.PluginKey
            };
            launchContentPlugin.ReservedParams = new Dictionary<string, string>();
            return launchContentPlugin;
        }

        private LaunchContent GetInternal(IPluginStartInfo plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException();
            }

            LaunchContent launchContent = null;
            // Unlike the ISerPlugin path, only OVERLAY and CONTENT are accepted; any other type
            // throws ArgumentException before any entry is built.
            if (plugin.Type == PluginType.OVERLAY)
            {
                launchContent = GetLaunchOverlayPlugin(plugin);
            }
            else if (plugin.Type == PluginType.CONTENT)
            {
                launchContent = GetLaunchContentPlugin(plugin);
            }
            else
            {
                throw new ArgumentException("Plugin type is not recognized.");
            }

            launchContent.ReservedParams = new Dictionary<string, string>();
            if (plugin.Name.HasValue())
            {
                launchContent.SetPluginName(plugin.Name);
            }
            return launchContent;
        }

        private LaunchMap GetInternal(IMapStartInfo mapStartInfo)
        {
            if (mapStartInfo == null)
                throw new ArgumentNullException(nameof(mapStartInfo));

            // A map entry carries only the map ID.
            LaunchMap launchMap = new LaunchMap
            {
                MapId = mapStartInfo.ID
            };
            launchMap.ReservedParams = new Dictionary<string, string>();
            return launchMap;
        }

        private LaunchContentPlugin GetLaunchContentPlugin(IPluginStartInfo plugin)
        {
            LaunchContentPlugin launchContentPlugin = new LaunchContentPlugin
            {
                PluginId = plugin.ID,
                PluginKey = plugin.Key
            };
            launchContentPlugin.ReservedParams = new Dictionary<string, string>();
            return launchContentPlugin;
        }

        private LaunchOverlayPlugin GetLaunchOverlayPlugin(IPluginStartInfo plugin)
        {
            LaunchOverlayPlugin launchContentPlugin = new LaunchOverlayPlugin
            {
                PluginId = plugin.ID,
                PluginKey = plugin.Key
            };
            launchContentPlugin.ReservedParams = new Dictionary<string, string>();
            return launchContentPlugin;
        }
    }

}
