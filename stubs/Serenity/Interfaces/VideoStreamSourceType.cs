// Stand-in for the video management server's client SDK (Dranetia.Serenity): which stream of a camera an encoding feeds.
namespace Dranetia.Serenity.Interfaces
{
    public enum VideoStreamSourceType
    {
        Primary,
        Secondary,
        Tertiary,
        Third = Tertiary
    }
}
