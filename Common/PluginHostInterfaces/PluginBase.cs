using System;
using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Base of a plugin: it serves every plugin interface that the derived class implements.
    /// </summary>
    public abstract class PluginBase : IPlugin
    {
        public abstract string Name { get; }

        public abstract string Version { get; }

        public abstract string Description { get; }

        public abstract string PluginID { get; }

        public abstract bool IsOverlay { get; }

        public abstract string GetPluginKey();

        public abstract FrameworkElement CreateControl();

        public abstract void Shutdown();

        public virtual object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public virtual void Dispose()
        {
        }
    }
}
