using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.NamedPipes
{
    /// <summary>
    /// The server end of a named pipe that one companion tool connects to.
    /// </summary>
    public interface INamedPipesServerManager : IDisposable
    {
        bool IsConnected { get; }

        void Start(string pipeName);

        void RegisterForMessages<T>(object recipient, Action<T> action) where T : NamedPipesMessage;

        Task SendMessage(NamedPipesMessage message, int timeoutMilliseconds);

        void UnregisterForMessages(object recipient);

        void Stop();
    }
}
