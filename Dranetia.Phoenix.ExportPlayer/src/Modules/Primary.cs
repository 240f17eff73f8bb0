/*
 * Registers the export player's own services: the global window manager, MKV and file parsers, the
 * scheduler factory, the model and cell view model factories, the keyboard shortcut manager and
 * the messenger. The factories and managers are singletons, while each resolve of a parser builds
 * a new one.
 */
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Services;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;
using Dranetia.Phoenix.ExportPlayer.Services.MKVParser;
using Dranetia.Phoenix.ExportPlayer.Services.WindowManager;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Serenity;
using Unity;
using Unity.Lifetime;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.ExportPlayer.Modules
{
    class Primary : IModule
    {
        public void RegisterTypes(Unity.IUnityContainer container)
        {
            container.RegisterType<IGlobalWindowManager, GlobalWindowManager>(new ContainerControlledLifetimeManager());

            // Services
            container.RegisterType<IMKVParser, MKVParser>();
            container.RegisterType<IFileParser, FileParser>();
            // Phoenix also registers ISchedulerFactory, but per resolve; whichever module
            // registers it last decides which lifetime applies.
            container.RegisterType<ISchedulerFactory, SchedulerFactory>(new ContainerControlledLifetimeManager());

            // Models
            container.RegisterType<IExportModelFactory, ExportModelFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IExportCellViewModelFactory, ExportCellViewModelFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IKeyboardShortcutManagerBase, VxPlayerKeyboardShortcutManager>(
                new ContainerControlledLifetimeManager());

            // Every resolve of IMessenger returns the process-wide Messenger.Default, so all
            // subscribers share one channel.
            container.RegisterInstance<IMessenger>(Messenger.Default);
        }
    }
}
