/*
 * Registers the input-device types with a Unity container so that each hardware device has one
 * shared instance and every input-device wrapper can be listed together. The hardware classes are
 * bound to their interfaces with a container-controlled lifetime. The IInputDevice wrappers are
 * added under distinct names so that ResolveAll can return them all. A Lazy wrapper postpones that
 * enumeration until it is first read, so the wrappers and the hardware objects behind them are not
 * built while the registrations are being made.
 */
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.UI.InputDevices;
using WpfUsbHidLibrary.Devices;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Modules
{
    /// <summary>
    /// Device manager registration class.
    /// </summary>
    public class DeviceModule : IModule
    {
        /// <summary>
        /// Registers the services for devices.
        /// </summary>
        /// <param name="container">The unity container to register types against.</param>
        public void RegisterTypes(IUnityContainer container)
        {
            // The concrete manager type carries the container-controlled lifetime, so the
            // container builds it once and keeps it for its own lifetime; the two interface
            // mappings below point at this concrete type.
            container.RegisterType<InputDeviceManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IInputDeviceManagerHost, InputDeviceManager>();
            container.RegisterType<IInputDeviceManager, InputDeviceManager>();

            // Each hardware class is a single instance per container, so every wrapper that asks
            // for the same interface receives the same device object.
            container.RegisterType<IG710Keyboard, G710Keyboard>(new ContainerControlledLifetimeManager());
            container.RegisterType<IG910SparkKeyboard, G910SparkKeyboard>(new ContainerControlledLifetimeManager());
            container.RegisterType<IG910SpectrumKeyboard, G910SpectrumKeyboard>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISpacemousePro, SpacemousePro>(new ContainerControlledLifetimeManager());
            container.RegisterType<IKBD5000Keypad, KBD5000Keypad>(new ContainerControlledLifetimeManager());
            container.RegisterType<IKBD5000Jog, KBD5000Jog>(new ContainerControlledLifetimeManager());
            container.RegisterType<IKBD5000Joystick, KBD5000Joystick>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILogitechExtreme3DPro, LogitechExtreme3DPro>(new ContainerControlledLifetimeManager());

            // ResolveAll only returns named registrations, so the names are what put these
            // wrappers in the enumeration; reusing a name would replace the earlier mapping.
            container.RegisterType<IInputDevice, SpacemouseInputDevice>("Spacemouse");
            container.RegisterType<IInputDevice, G710InputDevice>("G710");
            container.RegisterType<IInputDevice, G910SparkInputDevice>("G910Spark");
            container.RegisterType<IInputDevice, G910SpectrumInputDevice>("G910Spectrum");
            container.RegisterType<IInputDevice, KBD5000KeypadInputDevice>("KBDKEY");
            container.RegisterType<IInputDevice, KBD5000JogInputDevice>("KBDJOG");
            // InjectionConstructor makes Unity pick the constructor with exactly these three
            // parameter types, each resolved from the container.
            container.RegisterType<IInputDevice, KBD5000JoystickInputDevice>("KBDJOY",
                new InjectionConstructor(typeof(IInputDeviceManager), typeof(IKBD5000Joystick), typeof(ISchedulerFactory)));
            container.RegisterType<IInputDevice, LogitechExtreme3DProInputDevice> ("LogitechExtreme3DPro");

            // The lambda captures the container; the first read of Value runs ResolveAll, and
            // later reads return that same cached result.
            container.RegisterInstance(new Lazy<IEnumerable<IInputDevice>>(() => container.ResolveAll<IInputDevice>()));
        }
    }
}
