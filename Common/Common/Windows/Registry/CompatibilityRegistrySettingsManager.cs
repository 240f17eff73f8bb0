using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Interfaces.Log;
using Microsoft.Win32;

namespace Dranetia.Phoenix.Common.Windows.Registry
{
    /// <summary>
    /// The Windows compatibility settings of programs for all users (AppCompatFlags\Layers): program path to its settings.
    /// </summary>
    public class CompatibilityRegistrySettingsManager
    {
        private const RegistryHive HIVE = RegistryHive.LocalMachine;
        private const string LAYERS_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";

        private readonly IRegistryUtils _registryUtils;
        private readonly ILogger _logger;

        public CompatibilityRegistrySettingsManager(IRegistryUtils registryUtils, ILogger logger)
        {
            _registryUtils = registryUtils;
            _logger = logger;
        }

        public IDictionary<string, string> GetCompatibilitySettings()
        {
            return _registryUtils.GetValues(HIVE, LAYERS_KEY).ToDictionary(pair => pair.Key, pair => pair.Value?.ToString());
        }

        public bool SetCompatibilitySetting(string path, string setting)
        {
            try
            {
                _registryUtils.SetValue(HIVE, LAYERS_KEY, path, setting);
                _logger.Info($"Set compatibility setting of {path} to {setting}.");
                return true;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is SecurityException || e is IOException || e is ArgumentException)
            {
                _logger.Exception($"Could not set the compatibility setting of {path}.", e);
                return false;
            }
        }

        /// <summary>
        /// False when the program had no setting or it could not be deleted.
        /// </summary>
        public bool DeleteCompatibilitySetting(string path)
        {
            try
            {
                var deleted = _registryUtils.DeleteValue(HIVE, LAYERS_KEY, path);
                _logger.Info(deleted ? $"Deleted compatibility setting of {path}." : $"No compatibility setting of {path} to delete.");
                return deleted;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is SecurityException || e is IOException)
            {
                _logger.Exception($"Could not delete the compatibility setting of {path}.", e);
                return false;
            }
        }
    }
}
