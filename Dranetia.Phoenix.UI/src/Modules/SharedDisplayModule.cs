/*
 * Registers the shared-display services with a Unity container: the lifecycle under two
 * interfaces, one container-wide login service, two dialog view models and one container-wide
 * local monitor component. It also registers a shared Lazy that looks up the login service from
 * the container only when its Value is first read, and then returns that same singleton.
 */
using System;
using System.Windows;

using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Util.WindowManager;

using Unity;
using Unity.Lifetime;

namespace Dranetia.Phoenix.UI.Modules
{
    public class SharedDisplayModule : IModule
    {
        public void RegisterTypes(IUnityContainer container)
        {
            // With no lifetime manager these two mappings are transient, so resolving each
            // interface builds its own SharedDisplayApplicationLifecycle instance.
            container.RegisterType<IApplicationLifecycle, SharedDisplayApplicationLifecycle>();
            container.RegisterType<ISharedDisplayApplicationLifecycle, SharedDisplayApplicationLifecycle>();
            container.RegisterType<ISharedDisplayLoginService, SharedDisplayLoginService>(new ContainerControlledLifetimeManager());
            container.RegisterType<SharedDisplayLoginFailureDialogViewModel>();
            container.RegisterType<SharedDisplayPasswordExpiredDialogViewModel>();

            // This is a temporary stopgap for getting SD working until BaseStationManager can be refactored.
            // ------------------------------------------------------------------------------
            container.RegisterInstance(new Lazy<ISharedDisplayLoginService>(() => container.Resolve<ISharedDisplayLoginService>()));
            // ------------------------------------------------------------------------------

            container.RegisterType<ILocalMonitorServiceComponent, LocalMonitorServiceNormalModeComponent>(new ContainerControlledLifetimeManager());
        }
    }
}
