using System.Collections.Generic;
using System.Windows;

using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.WindowManager;

using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Util;

using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// A message that provides a new <see cref="TabWindow"/> object.
    /// </summary>
    public class NewTabWindowMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewTabWindowMessage"/> class.
        /// </summary>
        /// <param name="placement">An optional argument to declare a specific location and size of the window.</param>
        /// <param name="tab">An optional tab configuration argument which will automatically be loaded when the window is constructed.</param>
        /// <param name="existingTab">An optional argument to provide a pre-existing TabViewModelBase.</param>
        /// <param name="existingCell">An optional argument to provide a pre-existing CellViewModelBase.</param>
        /// <param name="dataSources">An optional argument to provide a list of data sources to be loaded up upon creation.</param>
        /// <param name="plugin">An optional argument to provide a <see cref="IPluginStartInfo"/> which will help load up its respective <see cref="IPluginStartInfo"/>.</param>
        /// <param name="bookmark">An optional argument to provide a <see cref="BookmarkModel"/> which will contain bookmark metadata to create a playback data source.</param>
        /// <param name="launchContents">An optional argument to provide a <see cref="IDataSourceStartInfo"/> which will help loading workspace with that source.</param>
        /// <param name="map">An optional argument to provide a Map which will contain map metadata to create a map data source.</param>
        /// <param name="sourceTrigger">Keep or transform datasource on RSP</param> 
        public NewTabWindowMessage(Rect? placement = null, ISerTab tab = null, TabViewModelBase existingTab = null, CellViewModelBase existingCell = null, IList<IDataSourceStartInfo> dataSources = null, IPluginStartInfo plugin = null, BookmarkModel bookmark = null, IList<IDataSourceStartInfo> launchContents = null, MapDrawingModel map = null, LaunchContentSourceTriggerType sourceTrigger = LaunchContentSourceTriggerType.UNSET_VALUE)
        {
            // Every argument is optional; null or UNSET_VALUE means that input was not supplied.
            Placement = placement;
            Tab = tab;
            ExistingTab = existingTab;
            ExistingCell = existingCell;
            DataSources = dataSources;
            Plugin = plugin;
            Bookmark = bookmark;
            LaunchContents = launchContents;
            Map = map;
            SourceTrigger = sourceTrigger;
        }

        /// <summary>
        /// A null placement means no specific location or size was requested.
        /// </summary>
        public Rect? Placement { get; }

        public ISerTab Tab { get; }

        public TabViewModelBase ExistingTab { get; }

        public CellViewModelBase ExistingCell { get; }

        /// <summary>
        /// The data sources to load when the window is created; null when none were given.
        /// </summary>
        public IList<IDataSourceStartInfo> DataSources { get; }

        /// <summary>
        /// Gets the plugin start info
        /// </summary>
        public IPluginStartInfo Plugin { get; }

        /// <summary>
        /// Gets bookmark information
        /// </summary>
        public BookmarkModel Bookmark { get; }

        /// <summary>
        /// Gets map information
        /// </summary>
        public MapDrawingModel Map { get; }

        /// <summary>
        /// Gets provide content for Analystic workspace which opens from search results.
        /// </summary>
        public IList<IDataSourceStartInfo> LaunchContents { get; }

        /// <summary>
        /// Indicates the if there the LaunchContents should be replaced on RSP
        /// </summary>
        public LaunchContentSourceTriggerType SourceTrigger { get; }
    }
}
