/*
 * Registers the application's view models and a few services with a Unity container. Most view
 * models are registered without a lifetime manager, so each resolve builds a new one. The
 * exceptions are the single JumpToPopupViewModel created here and the container-wide
 * AvailablePluginList and SystemsListViewModel. Two ISystemCheck implementations are registered
 * under names and are gathered by a shared Lazy that resolves them all when first used.
 */
using System;
using System.Collections.Generic;

using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PostLoginChecks;
using Dranetia.Phoenix.UI.Playback.Scrubber;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.BookmarkList;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewWindow;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tags;

using Unity;
using Unity.Lifetime;

namespace Dranetia.Phoenix.UI.Modules
{
    public class ViewModelModule : IModule
    {
        public void RegisterTypes(IUnityContainer container)
        {
            // Registrations without a lifetime manager are transient, so every Resolve of these
            // types, directly or as a constructor dependency, builds a fresh instance.
            container.RegisterType<SourceListViewModel>();
            container.RegisterType<TabWindowViewModel>();
            container.RegisterType<PrimeViewModel>();
            container.RegisterType<PrimeWindowViewModel>();
            container.RegisterType<VideoCellViewModel>();
            container.RegisterType<PluginCellViewModel>();
            container.RegisterType<OverlayPluginCellViewModel>();
            container.RegisterType<ConfigurationRequiredViewModel>();
            container.RegisterType<LoginWindowViewModel>();
            container.RegisterType<SharedDisplaySettingsDialogViewModel>();
            container.RegisterType<UserViewModel>();
            container.RegisterType<UserPreferencesWindowViewModel>();
            container.RegisterType<AboutWindowViewModel>();
            container.RegisterType<SavePresetWindowViewModel>();
            container.RegisterType<TabSaveAsWindowViewModel>();
            container.RegisterType<DataSourceInfoViewModel>();
            container.RegisterType<MonitorConfigurationWindowViewModel>();
            container.RegisterType<AlertsViewModel>();
            container.RegisterType<AlertsIconViewModel>();
            container.RegisterType<PlaybackScrubberV2ViewModel>();
            container.RegisterType<ExportViewModel>();
            container.RegisterType<BookmarkListViewModel>();
            container.RegisterType<BookmarkListCalendarViewModel>();
            container.RegisterType<EditDataSourceDialogViewModel>();

            // This instance is built immediately during registration rather than on first resolve,
            // and every resolve of JumpToPopupViewModel returns that one object.
            container.RegisterInstance(new JumpToPopupViewModel());

            // INetworkInformation maps to NetworkInformation as a transient, so each dependent
            // gets its own instance.
            container.RegisterType<INetworkInformation, NetworkInformation>();

            container.RegisterType<SavedViewLauncherWindowViewModel>();
            container.RegisterType<SavedViewsWindowViewModel>();
            container.RegisterType<TabContainerViewModel>();
            container.RegisterType<SharedDisplayTabContainerViewModel>();
            container.RegisterType<TabViewModel>();
            container.RegisterType<EmptyCellViewModel>();
            container.RegisterType<SyncPlaybackBarViewModel>();
            container.RegisterType<TabDefinitionModel>();

            container.RegisterType<InvestigationTabViewModel>();
            container.RegisterType<RetrimTabViewModel>();
            container.RegisterType<WorkspaceListViewModel>();
            container.RegisterType<TabListViewModel>();
            // AvailablePluginList is a container-wide singleton, so all consumers resolved from
            // this container share one list.
            container.RegisterType<Prime.PluginsList.AvailablePluginList>(new ContainerControlledLifetimeManager());
            container.RegisterType<Prime.PluginsList.PluginsViewModel>();

            // These two interface mappings are transient, so resolving either interface yields a
            // new concrete view model each time.
            container.RegisterType<IEditConfigurationViewModel, EditConfigurationViewModel>();
            container.RegisterType<ISystemConnectionsViewModel, SystemConnectionsViewModel>();

            container.RegisterType<FolderTagsViewModel>();

            //register post login checks
            container.RegisterType<ISystemCheck, SystemNameCheck>("SystemNameCheck");
            // The two checks are registered under distinct names so that they coexist as separate
            // ISystemCheck mappings, rather than the second replacing the first.
            container.RegisterType<ISystemCheck, DeviceAndMonitorSetup>("DeviceAndMonitorCheck");
            container.RegisterType<PostLoginChecksRunner>();

            // Wrapping ResolveAll in a Lazy means the checks are built when Value is first read,
            // not during module registration. The shared Lazy then keeps the resulting sequence
            // for every later reader.
            container.RegisterInstance(new Lazy<IEnumerable<ISystemCheck>>(() => container.ResolveAll<ISystemCheck>()));

            // Unlike the other view models here, SystemsListViewModel is a container-controlled
            // singleton, so all resolves share one instance.
            container.RegisterType<Prime.Systems.SystemsListViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
