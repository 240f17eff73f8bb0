namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// How late frames were shown: the share of late frames (0..1) and their average lateness.
    /// </summary>
    public class DisplayJitter
    {
        public DisplayJitter(float lateFramesRatio, int avgFrameLatenessInUSec)
        {
            LateFramesRatio = lateFramesRatio;
            AvgFrameLatenessInUSec = avgFrameLatenessInUSec;
        }

        public float LateFramesRatio { get; }

        public int AvgFrameLatenessInUSec { get; }
    }
}
