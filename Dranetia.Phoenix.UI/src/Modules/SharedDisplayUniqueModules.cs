using System;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Unity;
using Unity.Lifetime;

namespace Dranetia.Phoenix.UI.Modules
{
    /// <summary>
    /// Class for registering types that are unique to Shared Display.
    /// </summary>
    public class SharedDisplayUniqueModules : IModule
    {
        /// <summary>
        /// Register types for Shared Display.
        /// </summary>
        /// <param name="container">The Unity Container</param>
        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<ISharedDisplayApplicationLifecycle, SharedDisplayApplicationLifecycle>();
            // The login service is a container singleton. Every resolve, including through the
            // Lazy below, returns the same instance.
            container.RegisterType<ISharedDisplayLoginService, SharedDisplayLoginService>(new ContainerControlledLifetimeManager());
            container.RegisterType<SharedDisplayLoginFailureDialogViewModel>();
            container.RegisterType<SharedDisplayPasswordExpiredDialogViewModel>();
            // The Lazy defers resolving until first use, so types that depend on the login service
            // can be built before it exists.
            container.RegisterInstance(new Lazy<ISharedDisplayLoginService>(() => container.Resolve<ISharedDisplayLoginService>()));
        }
    }
}
