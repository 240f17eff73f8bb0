// Stand-in for the video management server's client SDK (Dranetia.Serenity): MediaType.
namespace Dranetia.Serenity.Interfaces
{
    public enum MediaType
    {
        AUDIO,
        VIDEO,
        Video
    }
}
