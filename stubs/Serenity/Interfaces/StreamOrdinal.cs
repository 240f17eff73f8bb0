// Stand-in for the video management server's client SDK (Dranetia.Serenity): StreamOrdinal.
namespace Dranetia.Serenity.Interfaces
{
    public enum StreamOrdinal
    {
        Primary,
        Secondary,
        Tertiary,
        Third = Tertiary
    }
}
