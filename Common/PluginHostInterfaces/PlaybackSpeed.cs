namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A playback speed; 1 is normal speed, 0 paused, negative plays backwards.
    /// </summary>
    public class PlaybackSpeed
    {
        public PlaybackSpeed(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }
}
