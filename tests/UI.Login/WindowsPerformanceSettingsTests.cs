using System.Collections.Generic;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options;
using Microsoft.Win32;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The Windows performance settings check before login: registry-backed options report and apply
    /// their optimal values.
    /// </summary>
    public class WindowsPerformanceSettingsTests
    {
        private const string VISUAL_EFFECTS = @"Software\Microsoft\Windows\CurrentVersion\Explorer\VisualEffects";
        private const string ADVANCED = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";

        [Fact]
        public void SetOptimalSettings_WritesEachOptionsOptimalValue()
        {
            var registry = new RegistryUtils();
            // Both options start away from their optimal values, so the manager must first report
            // the settings as not optimal.
            registry.SetValue(RegistryHive.CurrentUser, VISUAL_EFFECTS, "VisualFXSetting", 1);
            registry.SetValue(RegistryHive.CurrentUser, ADVANCED, "TaskbarAnimations", 1);
            var manager = new WindowsPerformanceSettingsManager(new List<IPerformanceOption>
            {
                new VisualEffectsOption(registry),
                new AnimateTaskBarAndStartMenuOption(registry),
            });

            Assert.False(manager.AreSettingsOptimal);

            // Each option writes its own value: 3 for VisualFXSetting and 0 for TaskbarAnimations,
            // as checked below.
            manager.SetOptimalSettings();

            Assert.True(manager.AreSettingsOptimal);
            Assert.Equal(3, registry.GetValue<int>(RegistryHive.CurrentUser, VISUAL_EFFECTS, "VisualFXSetting"));
            Assert.Equal(0, registry.GetValue<int>(RegistryHive.CurrentUser, ADVANCED, "TaskbarAnimations"));
        }
    }
}
