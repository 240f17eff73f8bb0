using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// The host as a plugin sees it; the IOCCHost* services are reached through GetService.
    /// </summary>
    public interface IHost : IServiceProvider
    {
        int HostProcessId { get; }

        void ReportFatalError(string userMessage, string fullExceptionText);

        void RequestClose();

        void RequestFullScreen();

        void ReturnFromFullScreen();
    }
}
