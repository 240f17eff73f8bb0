// Stand-in for the video management server's client SDK (Dranetia.Serenity): a signed-in connection to one system.
using System;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces.Transport
{
    public interface ISerenityClient : IDisposable
    {
        Task<ISerSystem> GetSystemAsync(bool refresh = false);

        /// <summary>
        /// The system the client is signed in to, as last fetched.
        /// </summary>
        ISerSystem CachedSystem { get; }
    }
}
