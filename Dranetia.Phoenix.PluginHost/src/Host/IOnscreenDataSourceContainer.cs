/*
 * Reports which data sources are on screen, both as a current snapshot and as streams of additions
 * and removals.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface IOnscreenDataSourceContainer
    {
        IEnumerable<OnScreenDataSource> GetOnScreenDataSources();
        
        IObservable<OnScreenDataSource> DataSourcesAddedToScreen { get; }
        
        IObservable<OnScreenDataSource> DataSourcesRemovedFromScreen { get; }
    }
}
