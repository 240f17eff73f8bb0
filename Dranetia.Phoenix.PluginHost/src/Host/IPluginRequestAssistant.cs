/*
 * Lists what a running plugin may ask the host to do. That covers switches for joystick, data
 * source, map, video view and playback notifications, plus login, full-screen and docking control.
 * It also covers playback commands, overlay drawing and launching content or data sources. The
 * PluginModel property links the assistant to the plugin it serves.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using Functional.Option;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface IPluginRequestAssistant
    {
        bool GivePluginJoystickInput { get; set; }

        bool GivePluginDataSourceAddRemoveNotifications { get; set; }

        bool GivePluginCenterDataSourceOnMapNotifications { get; set; }

        bool GivePluginVideoViewNotifications { get; set; }

        TimeSpan PlaybackStateTimeInterval { get; set; }

        bool GivePluginPlaybackStateNotifications { get; set; }

        bool PluginWantsToBeADropTarget { get; set; } 
        
        PluginModel PluginModel { get; set; }

        void SetLoginCredentials(string credentials);

        bool IsParentCellFullScreen { get; }

        void ToggleFullScreenInParentCell();

        void PluginEscapeKeyPressed();

        void ShutPluginDown();

        void OnMouseDown();

        void OnVideoRemoved();

        /// <summary>
        /// Playback and overlay requests return Tasks, so callers can await the host's work.
        /// </summary>
        Task Play(PlayParameter playParam);

        Task Pause();

        Task UnPause();

        Task Seek(DateTime startTime);

        Task AdjustSpeed(double speed);

        Task JumpToLive();

        /// <summary>
        /// The anchor position is optional, passed as an Option of Dock.
        /// </summary>
        void SetDockParameters(Option<Dock> anchorPosition, double percentage, int minWidthAndHeight, int maxWidthAndHeight);

        void RestoreDockState();

        Task DrawOverlay(DrawOverlayRequest request);

        Task UpdateOverlay(DrawOverlayRequest request);

        Task RemoveOverlay(string overlayId);

        Task RemoveAllOverlays();

        void LaunchDataSources(List<IDataSourceStartInfo> dataSources);

        void LaunchContent(List<ICellStartInfo> cellContentToLaunch);

        List<string> GetDatasourceIdsFromNumber(string number);

        /// <summary>
        /// One overload also takes a UTC start time; the other sets only the data source.
        /// </summary>
        void SetDataSource(string dataSourceId, DateTime startTimeUtc);

        void SetDataSource(string dataSourceId);

        void ExitJoystickMode();
    }
}
