// Stand-in for the video management server's client SDK (Dranetia.Serenity): which streams are used over a WAN.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum WANStreamingOptions
    {
        OriginalStreams,
        TranscodedStreams
    }
}
