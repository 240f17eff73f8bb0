namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// A zoom scope of the playback scrubber: its width in minutes, its name, and how often the clips of a scrubber at
    /// that scope are fetched again.
    /// </summary>
    public class PlaybackScrubberScopeModel
    {
        public PlaybackScrubberScopeModel(double value, string name, int requestClipsIntervalInSeconds)
        {
            Value = value;
            Name = name;
            RequestClipsIntervalInSeconds = requestClipsIntervalInSeconds;
        }

        public double Value { get; }

        public string Name { get; }

        public int RequestClipsIntervalInSeconds { get; }
    }
}
