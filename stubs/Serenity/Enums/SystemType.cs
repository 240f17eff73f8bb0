// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kind of system a licence is for.
namespace Dranetia.Serenity.Enums
{
    public enum SystemType
    {
        Unknown,
        Vxpro
    }
}
