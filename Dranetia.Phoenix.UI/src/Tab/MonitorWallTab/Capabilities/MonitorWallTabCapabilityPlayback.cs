/*
 * Adapts playback commands to the monitor wall tab view model. Nearly every member forwards
 * directly, and the async members return the view model's Task unchanged, so callers await the
 * view model's own work and see its exceptions. Jumping to the next or previous bookmark does
 * nothing for this tab type.
 */
using System.Threading.Tasks;

using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Capabilities;

using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    internal class MonitorWallTabCapabilityPlayback : MonitorWallTabCapabilityBase, ITabCapabilityPlayback
    {
        public MonitorWallTabCapabilityPlayback(MonitorWallTabViewModel tabViewModel)
            : base(tabViewModel)
        {
        }

        public void LoadNextDataSource()
        {
            TabViewModel.LoadNextDataSource();
        }

        public void LoadPreviousDataSource()
        {
            TabViewModel.LoadPreviousDataSource();
        }

        public void LoadLastViewedCamera()
        {
            TabViewModel.LoadLastViewedCamera();
        }

        public void UnloadDataSource()
        {
            TabViewModel.UnloadDataSource();
        }

        public void UnloadAllDataSources()
        {
            TabViewModel.UnloadAllDataSources();
        }

        public bool IsInPlaybackMode()
        {
            return TabViewModel.IsInPlaybackMode();
        }

        public Task TogglePlaybackAsync()
        {
            // The Task is returned without awaiting it here, so completion and faults belong to
            // the caller.
            return TabViewModel.TogglePlaybackAsync();
        }

        public Task EnterPlaybackAsync()
        {
            return TabViewModel.EnterPlaybackAsync();
        }

        public JumpToJoystickHandler GetCurrentJumpToJoystickHandler()
        {
            return TabViewModel.GetCurrentJumpToJoystickHandler();
        }

        public IPlaybackManager GetCurrentPlaybackManager()
        {
            return TabViewModel.GetCurrentPlaybackManager();
        }

        public void OnCollaborationAction()
        {
            TabViewModel.OnCollaborationAction();
        }

        /// <summary>
        /// The boolean result comes from the view model's handling of the user action on the given
        /// cell.
        /// </summary>
        public bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action)
        {
            return TabViewModel.OnPerformingUserPlaybackAction(cell, action);
        }

        public void AddBookmark()
        {
            TabViewModel.AddBookmark();
        }

        /// <summary>
        /// Intentionally left without effect for monitor wall tabs.
        /// </summary>
        public void JumpToNextBookmark()
        {
        }

        /// <summary>
        /// Intentionally left without effect for monitor wall tabs.
        /// </summary>
        public void JumpToPreviousBookmark()
        {
        }

        public void Snapshot()
        {
            TabViewModel.Snapshot();
        }
    }
}
