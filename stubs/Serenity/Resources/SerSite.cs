// Stand-in for the video management server's client SDK (Dranetia.Serenity): the system a resource belongs to, as the signed-in user sees it.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerSite : ISerSite
    {
        public SerSite(string systemId, string name, string username)
        {
            SystemId = systemId;
            Name = name;
            Username = username;
        }

        public string SystemId { get; }
        public string Name { get; }
        public string Username { get; }
    }
}
