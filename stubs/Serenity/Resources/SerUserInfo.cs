// Stand-in for the video management server's client SDK (Dranetia.Serenity): the name of a user as another resource refers to it.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerUserInfo : ISerUserInfo
    {
        public SerUserInfo(SerUser user, string systemId)
        {
            Name = user.Name;
            FirstName = user.FirstName;
            LastName = user.LastName;
            SystemId = systemId;
        }

        public string Name { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string SystemId { get; }
    }
}
