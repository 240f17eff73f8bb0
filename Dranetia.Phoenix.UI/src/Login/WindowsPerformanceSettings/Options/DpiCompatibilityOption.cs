/*
 * Checks and clears per-program compatibility settings for two executables listed in a static set,
 * reading and deleting them through the maintenance service. IsOptimal is true only when none of
 * those paths has an entry. SetOptimalValue deletes the entries that are present and then resets
 * the cached answer. Query failures are logged and treated as no settings, and mutation failures
 * are logged without being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Communication.Services;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class DpiCompatibilityOption : IPerformanceOption
    {
        private readonly IServiceClientFactory<IMaintenanceService> _maintenanceServiceFactory;
        private readonly ILogger _logger;
        /// <summary>
        /// Caches whether any listed path still has a setting. The service is queried on the first
        /// read of IsOptimal, not in the constructor, and SetOptimalValue replaces this to force a
        /// fresh query.
        /// </summary>
        private Lazy<bool> _areOptimalValueSet;
        private static readonly Version WINDOWS_10_CREATORS_UPDATE = new Version(10, 0, 15063);

        /// <summary>
        /// Absolute paths built once from the running executable's folder; if the process runs from
        /// C:\App, the second entry is C:\App\UnderlayWindow.exe. Lookups use the default
        /// case-sensitive comparer, so service keys must match exactly.
        /// </summary>
        public static readonly HashSet<string> PATHS_THAT_DO_NOT_SUPPORT_DPI_SCALING = new HashSet<string>()
        {
            PrependLocalDecoderPath("vx_decoder.exe"),
            PrependMainApplicationPath("UnderlayWindow.exe")
        };

        public DpiCompatibilityOption(IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory, OperatingSystem currentOs, ILogger logger)
        {
            _maintenanceServiceFactory = maintenanceServiceFactory;
            _logger = logger;

            var IsWindowsVersionNewer = currentOs.Version >= WINDOWS_10_CREATORS_UPDATE;

            _areOptimalValueSet = new Lazy<bool>(AreOptimalValuesSet);
        }

        public bool IsOptimal => _areOptimalValueSet.Value;

        public void SetOptimalValue()
        {
            if (IsOptimal)
                return;

            var settings = GetCompatibilitySettings();

            try
            {
                foreach (var pair in settings)
                {
                    var key = pair.Key;
                    if (PATHS_THAT_DO_NOT_SUPPORT_DPI_SCALING.Contains(key))
                    {
                        // MutateOrThrow turns a false result into an exception, which ends the
                        // loop; deletions made before it stay applied.
                        MutateOrThrow(s => s.DeleteCompatibilitySetting(key));
                    }
                }

                // Only reached when every deletion succeeded; after a failure the old cached false
                // stays in place.
                _areOptimalValueSet = new Lazy<bool>(AreOptimalValuesSet);
            }
            catch (Exception e)
            {
                _logger.Exception("Could not modify settings. Is the communication service running?", e);
            }
        }

        private void MutateOrThrow(Func<IMaintenanceService, bool> func)
        {
            if (!_maintenanceServiceFactory.Run(func))
            {
                throw new Exception("Settings mutation failed.");
            }
        }

        private IDictionary<string, string> GetCompatibilitySettings()
        {
            try
            {
                return _maintenanceServiceFactory.Run(s => s.GetCompatibilitySettings());
            }
            catch (Exception e)
            {
                _logger.Exception("Could not query settings. Is the communication service running?", e);
                // With an empty result, an unreachable service makes AreOptimalValuesSet return
                // true, and SetOptimalValue then deletes nothing.
                return new Dictionary<string, string>();
            }
        }

        private bool AreOptimalValuesSet()
        {
            var compatibilitySettings = GetCompatibilitySettings();

            foreach (var pathThatDoesNotSupportDpiScaling in PATHS_THAT_DO_NOT_SUPPORT_DPI_SCALING)
            {
                // Any entry for a listed path, whatever its value, makes the option non-optimal.
                if (compatibilitySettings.TryGetValue(pathThatDoesNotSupportDpiScaling, out _))
                {
                    return false;
                }
            }

            return true;
        }

        private static string PrependLocalDecoderPath(string applicationName)
        {
            return $@"{GetCurrentProcessDirectory()}\{LocalDecoder.LocalDecoderPath}\{applicationName}";
        }

        private static string PrependMainApplicationPath(string applicationName)
        {
            return $@"{GetCurrentProcessDirectory()}\{applicationName}";
        }

        private static string GetCurrentProcessDirectory()
        {
            return System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
        }
    }
}
