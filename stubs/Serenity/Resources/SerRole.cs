// Stand-in for the video management server's client SDK (Dranetia.Serenity): a role of a system.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerRole : ISerRole
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
