using System;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// The host handed to a plugin that is created only to read its name, key and version during
    /// discovery: it offers no services and ignores every request.
    /// </summary>
    internal class FakePluginViewOfHost : IHost
    {
        public int HostProcessId => 0;

        public object GetService(Type serviceType) => null;

        public void ReportFatalError(string userMessage, string fullExceptionText)
        {
        }

        public void RequestClose()
        {
        }

        public void RequestFullScreen()
        {
        }

        public void ReturnFromFullScreen()
        {
        }
    }
}
