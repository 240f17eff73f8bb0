namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// A decoder's statistics of the stream it shows.
    /// </summary>
    public class VideoStatistics
    {
        /// <summary>
        /// An immutable snapshot: every value is set once here and only read afterwards.
        /// </summary>
        public VideoStatistics(int bitsPerSecond, int numberOfLostPackets, bool isGpuAccelerationActive, int streamIndex,
            int numberOfDecodedFrames, bool isKeyFrameOnly, CallupTiming callupTiming, int pipelineLatencyInMSec,
            Framerates framerates, DisplayJitter displayJitter)
        {
            BitsPerSecond = bitsPerSecond;
            NumberOfLostPackets = numberOfLostPackets;
            IsGpuAccelerationActive = isGpuAccelerationActive;
            StreamIndex = streamIndex;
            NumberOfDecodedFrames = numberOfDecodedFrames;
            IsKeyFrameOnly = isKeyFrameOnly;
            CallupTiming = callupTiming;
            PipelineLatencyInMSec = pipelineLatencyInMSec;
            Framerates = framerates;
            DisplayJitter = displayJitter;
        }

        /// <summary>
        /// Stored as int, so rates above about 2.1 billion bits per second cannot be held.
        /// </summary>
        public int BitsPerSecond { get; }

        public int NumberOfLostPackets { get; }

        public bool IsGpuAccelerationActive { get; }

        public int StreamIndex { get; }

        public int NumberOfDecodedFrames { get; }

        public bool IsKeyFrameOnly { get; }

        public CallupTiming CallupTiming { get; }

        public int PipelineLatencyInMSec { get; }

        public Framerates Framerates { get; }

        public DisplayJitter DisplayJitter { get; }
    }
}
