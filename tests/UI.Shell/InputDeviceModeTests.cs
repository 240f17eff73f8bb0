using System;
using System.Linq;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.UI.InputDevices;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Modules;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The input device manager that DeviceModule registers drives the devices it registers (part 005's, over the
    /// HID stand-in): it starts them in navigation mode and switches them for a dialog that Enter confirms.
    /// </summary>
    public class InputDeviceModeTests
    {
        [Fact]
        public void DeviceModulesManager_StartsTheDevicesInNavigation_AndLendsThemToADialogUntilItCloses()
        {
            using (var container = new UnityContainer())
            {
                new Bootstrapper(container).RegisterModule<DeviceModule>();
                // What the manager takes from ServicesModule; the workspace, windows and navigation are not reached here.
                var messenger = new Messenger();
                container.RegisterInstance<IMessenger>(messenger);
                container.RegisterType<ISchedulerFactory, SchedulerFactory>(new ContainerControlledLifetimeManager());
                container.RegisterType<IHelpFileLocations, HelpFileLocations>();
                container.RegisterType<IHelpHelper, HelpHelper>();
                container.RegisterInstance(new Lazy<IWorkspaceManager>(() => null));
                container.RegisterType<IKeyboardShortcutManager, OpsCenterKeyboardShortcutManager>(new ContainerControlledLifetimeManager());
                container.RegisterFactory<IWorkspaceManager>(c => null);
                container.RegisterFactory<IGlobalWindowManager>(c => null);
                container.RegisterFactory<INavigationManager>(c => null);
                container.RegisterFactory<IDispatcher>(c => null);

                var manager = container.Resolve<InputDeviceManager>();
                Assert.Same(manager, container.Resolve<IInputDeviceManagerHost>());
                manager.Initialize();

                Assert.Equal(8, manager.InputDevices.Count);
                Assert.All(manager.InputDevices.OfType<InputDevice>(), device => Assert.Same(manager, device.DeviceManager));
                Assert.Equal(InputDeviceMode.NAVIGATION, manager.CurrentMode);

                messenger.Send(new DialogEnterMessage(true));
                Assert.Equal(InputDeviceMode.DIALOG_ENTER, manager.CurrentMode);
                messenger.Send(new DialogEnterMessage(false));
                Assert.Equal(InputDeviceMode.NAVIGATION, manager.CurrentMode);
                // A second close has no mode left to give back.
                messenger.Send(new DialogEnterMessage(false));
                Assert.Equal(InputDeviceMode.NAVIGATION, manager.CurrentMode);
            }
        }
    }
}
