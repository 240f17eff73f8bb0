// Stand-in for the video management server's client SDK (Dranetia.Serenity): SerResourceRels.
namespace Dranetia.Serenity.Resources
{
    public class SerResourceRels
    {
    }
}
