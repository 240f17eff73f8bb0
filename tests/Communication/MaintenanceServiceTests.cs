using System;
using System.Collections.Generic;
using Communication.Services;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using Microsoft.Win32;
using Xunit;

namespace Dranetia.Phoenix.Tests.Communication
{
    /// <summary>
    /// The maintenance operations as the service host creates MaintenanceService; the registry values they
    /// change are put back afterwards.
    /// </summary>
    public class MaintenanceServiceTests : IDisposable
    {
        private const string TIGHTVNC_KEY = @"SOFTWARE\TightVNC\Server";
        private const string LAYERS_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";

        private readonly RegistryUtils _registry = new RegistryUtils();
        /// <summary>
        /// Snapshot taken before each test changes anything; Dispose writes these values back.
        /// </summary>
        private readonly IDictionary<string, object> _tightVncValues;
        /// <summary>
        /// A unique program path, so its compatibility entry can't collide with a real one and
        /// Dispose removes just this one.
        /// </summary>
        private readonly string _program = @"C:\Test\" + Guid.NewGuid().ToString("N") + ".exe";
        private readonly MaintenanceService _service = new MaintenanceService();

        public MaintenanceServiceTests()
        {
            _tightVncValues = _registry.GetValues(RegistryHive.LocalMachine, TIGHTVNC_KEY);
        }

        [Fact]
        public void VncPassword_IsCreatedOnce_ThenHandedToTheClientEncrypted()
        {
            // Without a stored password the service must report none and then create a new one.
            _registry.DeleteValue(RegistryHive.LocalMachine, TIGHTVNC_KEY, "Password");
            // the client decrypts with its own VncConfigurationManager, as its container creates it
            var clientSide = new VncConfigurationManager(new RegistryUtils(), new WindowsServiceManager());

            Assert.False(_service.IsVncPasswordSet());
            Assert.Empty(_service.GetVncPassword());

            // CreateNewVncPassword hands back the encrypted form; decrypted it is 8 characters.
            var created = clientSide.DecryptPassword(_service.CreateNewVncPassword());

            Assert.Equal(8, created.Length);
            Assert.True(_service.IsVncPasswordSet());
            Assert.Equal(created, clientSide.DecryptPassword(_service.GetVncPassword()));
        }

        [Fact]
        public void CompatibilitySetting_IsListedUntilDeleted()
        {
            Assert.True(_service.SetCompatibilitySetting(_program, "~ HIGHDPIAWARE"));
            Assert.Equal("~ HIGHDPIAWARE", _service.GetCompatibilitySettings()[_program]);

            Assert.True(_service.DeleteCompatibilitySetting(_program));
            Assert.False(_service.GetCompatibilitySettings().ContainsKey(_program));
            // Deleting an entry that is already gone reports false.
            Assert.False(_service.DeleteCompatibilitySetting(_program));
        }

        [Fact]
        public void ExtraPorts_AlreadyAsExpected_AreLeftAlone_OtherwiseSetAndTheServerRestarted()
        {
            _registry.SetValue(RegistryHive.LocalMachine, TIGHTVNC_KEY, "ExtraPorts", "5901:1024x768+0+0");

            // Ports that already match report success without a restart.
            Assert.True(_service.ReconcileVncExtraPortsConfiguration("5901:1024x768+0+0"));

            // TightVNC isn't installed here, so its restart fails after the ports are set
            Assert.False(_service.ReconcileVncExtraPortsConfiguration("5902:800x600+0+0"));
            Assert.Equal("5902:800x600+0+0", _registry.GetValue(RegistryHive.LocalMachine, TIGHTVNC_KEY, "ExtraPorts"));
        }

        [Fact]
        public void VncService_NotInstalled_IsNotRunningAndCannotBeRestarted()
        {
            Assert.False(_service.CheckIsVncServiceRunning());
            Assert.False(_service.RestartVncService());
        }

        public void Dispose()
        {
            // Values that existed before are set back; those that didn't are deleted, so the key
            // ends as it started.
            _registry.DeleteValue(RegistryHive.LocalMachine, LAYERS_KEY, _program);
            foreach (var name in new[] { "Password", "ExtraPorts" })
            {
                if (_tightVncValues.TryGetValue(name, out var value))
                {
                    _registry.SetValue(RegistryHive.LocalMachine, TIGHTVNC_KEY, name, value);
                }
                else
                {
                    _registry.DeleteValue(RegistryHive.LocalMachine, TIGHTVNC_KEY, name);
                }
            }
        }
    }
}
