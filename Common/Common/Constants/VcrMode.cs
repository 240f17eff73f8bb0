namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// The transport state that playback controls show; a playback manager starts live (the default).
    /// </summary>
    public enum VcrMode
    {
        Live,
        Pause,
        Play,
        FastForward,
        FastReverse,
        Reverse,
        Fail,
        Loading,
        Skipping,
        LIVE = Live,
        LiveMode = Live,
        Forward = Play,
        FORWARD_PLAY = Play,
        StepForward,
        StepBackward,
        Investigate,
        RETRIM,
        NEW_PLAYBACK,
        AsFastAsPossible,
        INVALID,
        None = Live,
        Default = Live,
        Paused = Pause,
        PAUSE = Pause,
        PAUSED = Pause,
        Playing = Play,
        Playback = Play,
        NORMAL = Play,
        FastPlayFwd = FastForward,
        FastRewind = FastReverse,
        FastPlayRev = FastReverse,
        VCR_PAUSEFWDFRAME = StepForward,
        VCR_PAUSEREVFRAME = StepBackward,
        VcrModeLive = Live,
        VcrModePause = Pause,
        VcrModeReverse = Reverse,
        VcrModeStep = StepForward
    }
}
