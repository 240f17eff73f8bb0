/*
 * Registers the standard lifecycle as a transient, and one container-wide
 * LocalMonitorServiceNormalModeComponent for ILocalMonitorServiceComponent, in a Unity container.
 */
using System.Windows;

using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Util.WindowManager;

using Unity;
using Unity.Lifetime;

namespace Dranetia.Phoenix.UI.Modules
{
    public class StandardModule : IModule
    {
        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<IApplicationLifecycle, StandardApplicationLifecycle>();

            // ContainerControlledLifetimeManager makes every resolve within this container return
            // the same instance.
            container.RegisterType<ILocalMonitorServiceComponent, LocalMonitorServiceNormalModeComponent>(new ContainerControlledLifetimeManager());
        }
    }
}
