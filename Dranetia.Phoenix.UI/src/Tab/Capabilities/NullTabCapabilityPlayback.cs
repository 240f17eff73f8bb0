/*
 * Playback capability whose every member does nothing: the void methods are empty, the queries
 * return false, the async methods return an already completed task, and the handler and manager
 * getters return null. A tab with it is never in playback mode and ignores every playback action,
 * so callers must null-check the two getters before use.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    /// <summary>
    /// Derives from NullTabCapability; the cell and action passed to OnPerformingUserPlaybackAction
    /// are never inspected, and the call always reports false.
    /// </summary>
    public class NullTabCapabilityPlayback : NullTabCapability, ITabCapabilityPlayback
    {
        /// <inheritdoc />
        public void LoadNextDataSource()
        {
        }

        /// <inheritdoc />
        public void LoadPreviousDataSource()
        {
        }

        /// <inheritdoc />
        public void LoadLastViewedCamera()
        {
        }

        /// <inheritdoc />
        public void UnloadDataSource()
        {
        }

        /// <inheritdoc />
        public void UnloadAllDataSources()
        {
        }

        /// <inheritdoc />
        public bool IsInPlaybackMode() => false;

        /// <inheritdoc />
        public Task TogglePlaybackAsync() => Task.CompletedTask;

        /// <inheritdoc />
        public Task EnterPlaybackAsync() => Task.CompletedTask;

        /// <inheritdoc />
        public JumpToJoystickHandler GetCurrentJumpToJoystickHandler() => null;

        /// <inheritdoc />
        public IPlaybackManager GetCurrentPlaybackManager() => null;

        /// <inheritdoc />
        public void OnCollaborationAction()
        {
        }

        /// <inheritdoc />
        public bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action) => false;

        /// <inheritdoc />
        public void AddBookmark()
        {
        }

        /// <inheritdoc />
        public void JumpToPreviousBookmark()
        {
        }

        /// <inheritdoc />
        public void JumpToNextBookmark()
        {
        }

        /// <inheritdoc />
        public void Snapshot()
        {
        }
    }
}
