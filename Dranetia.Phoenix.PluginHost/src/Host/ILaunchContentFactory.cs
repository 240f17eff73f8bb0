/*
 * Turns each kind of launch source into an untyped payload object: a bookmark, a plugin, plugin or
 * map start info, one data source or a list of them. The two Type properties expose the generic
 * payload types.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface ILaunchContentFactory
    {
        Type GenericPayloadType { get; }

        Type GenericPayloadListType { get; }

        object Get(IBookmark bookmark);

        object Get(ISerPlugin plugin);

        object Get(IPluginStartInfo plugin);

        object Get(IMapStartInfo mapStartInfo);

        object Get(ISerDataSource dataSource);

        object Get(IList<ISerDataSource> dataSources);
    }
}
