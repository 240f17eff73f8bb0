using System;
using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A plugin loaded by the container process; other plugin interfaces are reached through
    /// GetService.
    /// </summary>
    public interface IPlugin : IServiceProvider, IDisposable
    {
        string Name { get; }

        string Version { get; }

        string Description { get; }

        string PluginID { get; }

        bool IsOverlay { get; }

        string GetPluginKey();

        FrameworkElement CreateControl();

        void Shutdown();
    }
}
