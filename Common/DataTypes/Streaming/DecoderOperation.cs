namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// What a play request asks the decoder to do.
    /// </summary>
    public enum DecoderOperation
    {
        Play,
        Pause,
        Stepped,
        Realtime,
        Queue,
        StepForward,
        StepBack,
        // Showing frames while the position is dragged.
        Scrub,

        // Names the control orders use for the same operations.
        NextFrame = StepForward,
        PreviousFrame = StepBack,
        Playing = Play,
        Paused = Pause,

        // Names the workspace uses for playback resumed, or started, at a recorded time.
        TimePlay = Play,
        PreP = Play
    }
}
