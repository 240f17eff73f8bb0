/*
 * Reads the UpgradedFrom string value under SOFTWARE\Dranetia\OpsCenter in the local-machine
 * registry hive and turns it into a DranetiaVersion. Null is returned when the key or value is
 * absent, or when anything fails.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Microsoft.Win32;
using System;

namespace Dranetia.Phoenix.UI.Services.Registry
{
    public class RegistryService : IRegistryService
    {
        public const string OPSCENTER_REGISTRY_KEY = "SOFTWARE\\Dranetia\\OpsCenter";
        public const string OPSCENTER_UPGRADED_FROM_REGISTRY_VALUE_NAME = "UpgradedFrom";

        private readonly IRegistryUtils _registryUtils;

        public RegistryService(
            IRegistryUtils registryUtils)
        {
            _registryUtils = registryUtils;
        }

        public DranetiaVersion? GetOpsCenterUpgradeFromVersion()
        {
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key is missing. The
                // next line then throws, and the catch below turns that into a logged warning and
                // a null result, as it does for a failed parse.
                using (RegistryKey opsCenterRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(OPSCENTER_REGISTRY_KEY))
                {
                    string registryValue = opsCenterRegistryKey.GetValue(OPSCENTER_UPGRADED_FROM_REGISTRY_VALUE_NAME)?.ToString();
                    if (registryValue.HasValue())
                    {
                        return new DranetiaVersion(registryValue);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return null;
        }
    }
}
