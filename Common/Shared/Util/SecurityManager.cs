using System.Security.Cryptography.X509Certificates;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Util
{
    /// <summary>
    /// The signed-in session: login sets the system and user, sign-out clears them.
    /// </summary>
    public class SecurityManager : ISecurityManager
    {
        public SecurityManager(ISerRepository repository)
        {
            Repository = repository;
        }

        public ISerSystem SerSystem { get; set; }

        public ISerUser SerUser { get; set; }

        public X509Certificate ServerCertificate { get; set; }

        public ISerRepository Repository { get; }
    }
}
