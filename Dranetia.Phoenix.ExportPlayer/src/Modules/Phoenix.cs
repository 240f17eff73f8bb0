/*
 * Registers the shared platform services with the Unity container: clock, dispatcher, window
 * managers, version and preference providers, file and registry helpers, a memory manager and the
 * Tucson controller types. Most registrations use ContainerControlledLifetimeManager, so the
 * container hands out a single instance. ISchedulerFactory, IFileSerializer and
 * ITucsonControllerFactory have no lifetime manager, so Unity builds a new one on each resolve.
 * The last line resolves eagerly, so it must come after everything it depends on.
 */
using NodaTime;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.DataTypes.Windows;
using Dranetia.Phoenix.Interfaces.Windows;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Core;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Dranetia.Phoenix.ExportPlayer.Modules
{
    class Phoenix : IModule
    {
        public void RegisterTypes(IUnityContainer container)
        {
            // Global instance of the system clock
            container.RegisterInstance<IClock>(SystemClock.Instance, new ContainerControlledLifetimeManager());

            // Register App Dispatcher
            container.RegisterInstance<IDispatcher>(new ApplicationDispatcher(System.Windows.Application.Current.Dispatcher));

            container.RegisterType<ICommonGlobalWindowManager, CommonGlobalWindowManager>(new ContainerControlledLifetimeManager());
            //Register IVersionInformationProvider and any parameters needed to resolve it
            container.RegisterType<IVersionInformationProvider, VersionInformationProvider>(
                new ContainerControlledLifetimeManager(), new InjectionConstructor(new ResolvedParameter<IRegistryUtils>(),
                    new ResolvedParameter<IVersionInformationProvider>("AssemblyVersion"), @"SOFTWARE\Dranetia\VxPlayer", "CurrentVersion")
                );
            container.RegisterType<IUserPreferencesProvider, DefaultUserPreferencesProvider>(new ContainerControlledLifetimeManager());

            // Register Services
            container.RegisterType<ISchedulerFactory, SchedulerFactory>();
            container.RegisterType<IFileIO, FileIO>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFileSerializer, FileSerializer>();
            container.RegisterType<IRegistryUtils, RegistryUtils>(new ContainerControlledLifetimeManager());

            // Register Memory Managers
            container.RegisterType<IMemoryManager, NullMemoryManager>(new ContainerControlledLifetimeManager());

            //Register window dimension provider
            //Create the WindowDimensionProvider singleton instance
            container.RegisterType<IWindowDimensionChangeProvider, WindowDimensionProvider>(new ContainerControlledLifetimeManager());

            container.RegisterType<ITucsonControllerFactory, TucsonControllerFactory>();

            // Lets the Tucson module add its own registrations to this container, with Phoenix
            // mode turned off.
            new TucsonModule(inPhoenixMode: false).RegisterTypes(container);
            container.RegisterType<IOrchestrator, Orchestrator>(new ContainerControlledLifetimeManager());
            // Resolve runs right away rather than lazily, so IGlobalWindowManager must already be
            // registered before this module runs, as Primary does. IWindowManager then maps to
            // that same singleton instance.
            container.RegisterInstance<IWindowManager>(container.Resolve<Services.WindowManager.IGlobalWindowManager>());
        }
    }
}
