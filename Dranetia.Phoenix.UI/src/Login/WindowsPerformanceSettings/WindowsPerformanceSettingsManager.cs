/*
 * Gathers the Windows performance options and checks or applies them as a group. One constructor
 * builds a fixed list of registry, system-parameter and maintenance-service options, and the other
 * takes a prepared list. Each option compares its live current value with its optimal one.
 */
using Communication.Services;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings
{
    public class WindowsPerformanceSettingsManager
    {
        private readonly List<IPerformanceOption> _performanceOptions;

        public WindowsPerformanceSettingsManager(IRegistryUtils registryUtils, IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory)
        {
            _performanceOptions = new List<IPerformanceOption>
            {
                new VisualEffectsOption(registryUtils),
                new ListBoxSmoothScrollingOption(),
                new AnimateComboBoxes(),
                new AnimateMenusOption(),
                new AnimateToolTips(),
                new ShowDropShadowsUnderMouseCursorOption(),
                new FadeOutMenuAfterSelectionOption(),
                new ShowDropShadowsUnderWindowOption(),
                new AnimateMinimizingAndMaximizingWindows(),
                new AnimateTaskBarAndStartMenuOption(registryUtils),
                new ShowTranslucentSelectionRectangle(registryUtils),
                new UseMirrorDriverOption(maintenanceServiceFactory),
            };

            // The dragging option is only added before Windows 8, so newer systems never check or
            // change it.
            if (!WindowsVersion.IsOSWindows8OrNewer)
            {
                _performanceOptions.Add(new ShowWindowContentsWhileDraggingOption());
            }
        }

        public WindowsPerformanceSettingsManager(IList<IPerformanceOption> performanceOptions)
        {
            // The list is copied, so later changes to the caller's list don't affect this manager.
            _performanceOptions = new List<IPerformanceOption>(performanceOptions);
        }

        /// <summary>
        /// Stops at the first non-optimal option and is true for an empty list; each call reads
        /// live values again.
        /// </summary>
        public bool AreSettingsOptimal => _performanceOptions.All(o => o.IsOptimal);

        public void SetOptimalSettings()
        {
            // Options are set in list order, and an exception from one stops the options after it.
            _performanceOptions.ForEach(o => o.SetOptimalValue());
        }
    }
}
