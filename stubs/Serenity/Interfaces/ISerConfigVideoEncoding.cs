// Stand-in for the video management server's client SDK (Dranetia.Serenity): a video encoding of a data source.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigVideoEncoding
    {
        VideoStreamSourceType? Stream { get; }
        int? Bitrate { get; }
    }
}
