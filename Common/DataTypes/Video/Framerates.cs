namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// The frame rates a decoder measured: frames decoded and frames shown each second.
    /// </summary>
    public class Framerates
    {
        public Framerates(double decodedFramerate, double renderedFramerate)
        {
            DecodedFramerate = decodedFramerate;
            RenderedFramerate = renderedFramerate;
        }

        public double DecodedFramerate { get; }

        public double RenderedFramerate { get; }
    }
}
