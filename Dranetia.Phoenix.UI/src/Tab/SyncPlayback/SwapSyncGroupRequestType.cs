/*
 * Whether a swap request joins or leaves a sync playback group.
 */
namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
	public enum SwapSyncGroupRequestType
	{
		JoinSyncGroupRequest,
		LeaveSyncGroupRequest
	}
}
