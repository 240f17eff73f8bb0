namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// The actions that keyboard shortcuts and input devices trigger.
    /// </summary>
    public enum PhoenixAction
    {
        None,
        PlayPause,
        Play,
        Pause,
        Reverse,
        NextFrame,
        PreviousFrame,
        FastForward,
        FastReverse,
        FastForwardMax,
        FastReverseMax,
        NextClip,
        PreviousClip,
        Jump30Seconds,
        Jump60Seconds,
        Jump30Minutes,
        Jump1Hour,
        Jump30SecondsForward,
        Jump60SecondsForward,
        Jump30MinutesForward,
        Jump1HourForward,
        Left,
        Right,
        Up,
        Down,
        Back,
        MultiUpMode,
        DigitalPTZ,
        DigitalPtzMode,
        DigitalPtzLeft,
        DigitalPtzRight,
        DigitalPtzUp,
        DigitalPtzDown,
        DigitalPtzZoomIn,
        DigitalPtzZoomOut,
        FullScreen,
        AnalyticsOverlay,
        PTZTourOverlay,
        SwitchToSingleView,
        SwitchToMultipleView,
        ClearCell,
        ClearAll,
        TakeSnapshot
    }
}
