/*
 * Implements playback commands for a cell layout tab. Data-source stepping, disconnection,
 * bookmark navigation and user-action checks go to the TabViewModel. Everything else acts on the
 * selected cell, mostly only when it is a VideoCellViewModelBase. Map cells that implement
 * ICanPtzMaps reuse the bookmark and snapshot commands for camera selection. With no suitable
 * cell, queries give false or null and the async methods return a completed task.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Ptz.Maps;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilityPlayback : CellLayoutTabCapability, ITabCapabilityPlayback
    {
        public CellLayoutTabCapabilityPlayback(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public void LoadNextDataSource()
        {
            this.TabViewModel.LoadNextDataSource();
        }

        public void LoadPreviousDataSource()
        {
            this.TabViewModel.LoadPreviousDataSource();
        }

        public void LoadLastViewedCamera()
        {
            this.SelectedCell?.LoadLastViewedCamera();
        }

        public void UnloadDataSource()
        {
            // Disconnects through the tab's disconnect command rather than through the selected
            // cell.
            this.TabViewModel.ExecuteDisconnectCommand();
        }

        public void UnloadAllDataSources()
        {
            // DisconnectAll's task is handed to RunAsync and not awaited, so this method does not
            // wait for it.
            this.TabViewModel.DisconnectAll().RunAsync();
        }

        public bool IsInPlaybackMode()
        {
            // False for non-video cells and when nothing is selected.
            return (this.SelectedCell as VideoCellViewModelBase)?.IsPlaybackMode() ?? false;
        }

        public IPlaybackManager GetCurrentPlaybackManager()
        {
            return (this.SelectedCell as VideoCellViewModelBase)?.GetCurrentPlaybackManager();
        }

        public Task TogglePlaybackAsync()
        {
            var t = (this.SelectedCell as VideoCellViewModelBase)?.PlaybackToggleAsync();
            // Substitutes Task.CompletedTask for the null produced when no video cell is selected,
            // so callers can always await the result. EnterPlaybackAsync below does the same.
            return t == null ? Task.CompletedTask : t;
        }

        public Task EnterPlaybackAsync()
        {
            var t = (this.SelectedCell as VideoCellViewModelBase)?.EnterPlaybackAsync();
            return t == null ? Task.CompletedTask : t;
        }

        public JumpToJoystickHandler GetCurrentJumpToJoystickHandler()
        {
            // Null when the selected cell is not a video cell.
            return (this.SelectedCell as VideoCellViewModelBase)?.JumpToJoystickHandler;
        }

        public void OnCollaborationAction()
        {
            // Forwarded to the selected cell's collaboration watcher; nothing happens when no cell
            // is selected.
            this.SelectedCell?.CollaborationWatcher.OnCollaborationAction();
        }

        public bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action)
        {
            // The answer comes from the TabViewModel for the given cell, not for the selected one.
            return this.TabViewModel.OnPerformingUserPlaybackAction(cell, action);
        }

        public void AddBookmark()
        {
            // Video cells open or close the bookmark editor, map cells select the cameras in view,
            // and other cell types are ignored.
            if (this.SelectedCell is VideoCellViewModelBase videoCellViewModel)
            {
                if (videoCellViewModel != null)
                {
                    videoCellViewModel.ToggleEditBookmarkView();
                }
            }
            else if (this.SelectedCell is ICanPtzMaps mapCellViewModel)
            {
                mapCellViewModel.SelectCamerasInView();
            }
        }

        public void JumpToPreviousBookmark()
        {
            this.TabViewModel.ExecutePreviousBookmark();
        }

        public void JumpToNextBookmark()
        {
            this.TabViewModel.ExecuteNextBookmark();
        }

        public void Snapshot()
        {
            // Video cells take a snapshot and map cells load their selected cameras. The video
            // check runs first.
            if (this.SelectedCell is VideoCellViewModelBase videoCellViewModel)
            {
                if (videoCellViewModel != null)
                {
                    videoCellViewModel.Snapshot();
                }
            }
            else if (this.SelectedCell is ICanPtzMaps mapCellViewModel)
            {
                mapCellViewModel.LoadSelectedCameras();
            }
        }
    }
}
