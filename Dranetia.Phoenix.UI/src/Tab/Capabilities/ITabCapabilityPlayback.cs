/*
 * Tab capability for playback. It steps to the previous or next data source, reloads the last
 * viewed camera, and unloads one or all sources. It enters or toggles playback asynchronously and
 * exposes the current playback manager and jump-to joystick handler. It also handles bookmarks and
 * snapshots, and it reports a bool for a user playback action on a cell.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
	public interface ITabCapabilityPlayback : ITabCapability
	{

		void LoadPreviousDataSource();
		void LoadNextDataSource();

		void LoadLastViewedCamera();
		void UnloadDataSource();
		void UnloadAllDataSources();
		bool IsInPlaybackMode();

		IPlaybackManager GetCurrentPlaybackManager();

		Task TogglePlaybackAsync();

		Task EnterPlaybackAsync();
		JumpToJoystickHandler GetCurrentJumpToJoystickHandler();

		void OnCollaborationAction();
		bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action);

		void AddBookmark();
		void JumpToNextBookmark();
		void JumpToPreviousBookmark();

		void Snapshot();
	}
}
