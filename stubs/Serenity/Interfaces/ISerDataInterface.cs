// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stream endpoint of a data source.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataInterface
    {
        string EndPoint { get; }
        StreamProtocol Protocol { get; }
        StreamOrdinal? Ordinal { get; }
        bool IsMulticast { get; }
        bool IsTranscoded { get; }
        int? Bitrate { get; }
        double? Framerate { get; }
        int? XResolution { get; }
        int? YResolution { get; }
    }
}
