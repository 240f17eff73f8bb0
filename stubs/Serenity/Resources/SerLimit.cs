// Stand-in for the video management server's client SDK (Dranetia.Serenity): the limits a field of a resource must keep.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerLimit : ISerLimit
    {
    }
}
