// Stand-in for the video management server's client SDK (Dranetia.Serenity): how an exported clip is rendered.
namespace Dranetia.Serenity.Enums
{
    public enum RenderType
    {
        Unknown,
        MINRES,
        TWO_BRICK,
        FOUR_BRICK,
        EIGHT_BRICK,
        AUDIO
    }
}
