using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.Common.Services.ForegroundApp;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Unity;
using Unity.Lifetime;

namespace Dranetia.Phoenix.Common.Modules
{
    /// <summary>
    /// The services every program of the client shares.
    /// </summary>
    public class CommonServicesModule : IModule
    {
        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<IModalDialogService, ModalDialogService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IVersionInformationProvider, AssemblyVersionInformationProvider>("AssemblyVersion", new ContainerControlledLifetimeManager());
            container.RegisterType<IForegroundAppService, ForegroundAppService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IServiceManager, WindowsServiceManager>(new ContainerControlledLifetimeManager());
        }
    }
}
