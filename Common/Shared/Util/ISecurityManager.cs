using System.Security.Cryptography.X509Certificates;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Util
{
    /// <summary>
    /// The signed-in session: the system the user is logged on to.
    /// </summary>
    public interface ISecurityManager
    {
        ISerSystem SerSystem { get; set; }

        /// <summary>
        /// The signed-in user; null when nobody is signed in.
        /// </summary>
        ISerUser SerUser { get; set; }

        /// <summary>
        /// The certificate the system's server presented at login.
        /// </summary>
        X509Certificate ServerCertificate { get; set; }

        /// <summary>
        /// The repository of every system the user is connected to.
        /// </summary>
        ISerRepository Repository { get; }
    }
}
