/*
 * Names the user actions that a cell can be told about before they happen, as passed to
 * ICanMousePtz.OnPerformingUserPlaybackAction.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    public enum UserPlaybackAction
    {
        /// <summary>
        /// Values follow declaration order, from ActivatingDigitalPtz at 0 to AssigningMapToCell at
        /// 36. Adding a member in the middle changes every later value.
        /// </summary>
        ActivatingDigitalPtz,
        ActivatingPtz,
        UnlockingPtz,
        LockingPtz,
        JoiningSyncPlayback,
        LeavingSyncPlayback,
        PtzZoomingIn,
        PtzZoomingOut,
        PtzZoomEnding,
        PtzCommand,
        PtzClickToCenter,
        PtzPanning,
        PtzJoystickPanning,
        Play,
        Pause,
        EscapeButtonPressed,
        TogglingMaximizeCell,
        DisconnectingCell,
        TogglingSyncPlayback,
        FastReverse,
        FastForward,
        FrameReverse,
        FrameForward,
        SkipBack,
        SkipForward,
        PlayReverse,
        GoLive,
        Seek,
        MaximizingCell,
        AssigningCellDataSource,
        PtzPreset,
        CellCallupOpened,
        AssigningCellDataSourceViaBookmark,
        AssigningCellPlugin,
        ActivatingLinkedPtz,
        DeactivatingLinkedPtz,
        AssigningMapToCell,
        /// <summary>
        /// These are aliases, equal to 34 and 35. A switch cannot hold case labels for both an
        /// alias and its original.
        /// </summary>
        TurnLinkedPtzOn = ActivatingLinkedPtz,
        TurnLinkedPtzOff = DeactivatingLinkedPtz
    }
}
