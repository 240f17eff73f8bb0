namespace Dranetia.Phoenix.UI.Playback.Managers.MonitorCellStates
{
    /// <summary>
    /// Manages a state of a video cell used to playback monitor playback
    /// </summary>
    internal class MonitorCellFrameRevState : MonitorCellPausedState
    {
        public MonitorCellFrameRevState(MonitorCellPlaybackManager playbackManager) : base(playbackManager)
        {
        }

        /// <summary>
        /// Same behaviour as the paused state; only the reported VCR mode differs, marking a
        /// reverse frame step.
        /// </summary>
        public override Common.Constants.VcrMode CurrentVcrMode => Common.Constants.VcrMode.VCR_PAUSEREVFRAME;
    }
}
