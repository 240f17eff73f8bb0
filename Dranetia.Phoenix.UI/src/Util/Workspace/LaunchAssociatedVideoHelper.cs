using System;
using System.Collections.Generic;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Util.Workspace
{
    /// <summary>
    /// Opens the video associated with an alert or a data source in a new tab window, and keeps
    /// the window opened for each key so a second launch for the same key brings it forward.
    /// </summary>
    public class LaunchAssociatedVideoHelper
    {
        private readonly IWorkspaceManager _workspaceManager;

        public LaunchAssociatedVideoHelper(IWorkspaceManager workspaceManager, IWindowComponent windowComponent, ITabLayoutManager tabLayoutManager, INavigationManager navigationManager)
        {
            _workspaceManager = workspaceManager;
        }

        public IDictionary<string, ITabWindow> TabWindows { get; } = new Dictionary<string, ITabWindow>();

        /// <summary>
        /// Video around the time given, paused there; several sources play in sync.
        /// </summary>
        public TabCellsPlaybackState GetTabCellsPlaybackState(DateTime timestamp, bool multipleDataSources)
        {
            var state = new TabCellsPlaybackState(timestamp);
            if (multipleDataSources)
            {
                state.IsInSync = true;
                state.SyncPlaybackState = state.PlaybackState;
            }
            return state;
        }

        public LaunchAssociatedVideoResult LaunchAssociatedVideo(IList<ISerDataSource> dataSources, TabCellsPlaybackState playbackState, string key = null)
        {
            if (dataSources == null || dataSources.Count == 0)
            {
                return LaunchAssociatedVideoResult.NoDataSources;
            }
            try
            {
                if (key != null && TabWindows.TryGetValue(key, out ITabWindow existing) && existing.Activate())
                {
                    return LaunchAssociatedVideoResult.Launched;
                }
                ITabWindow window = _workspaceManager.OpenNewTabWindow(dataSources, (Rect?)null, false, LaunchContentSourceTriggerType.ASSOCIATED_VIDEO, playbackState);
                if (window == null)
                {
                    return LaunchAssociatedVideoResult.Failed;
                }
                if (key != null)
                {
                    TabWindows[key] = window;
                }
                return LaunchAssociatedVideoResult.Launched;
            }
            catch (Exception ex)
            {
                Log.WarnException("Launching associated video failed.", ex);
                return LaunchAssociatedVideoResult.Failed;
            }
        }
    }
}
