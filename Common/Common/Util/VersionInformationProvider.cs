using Microsoft.Win32;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// The installed version as the installer wrote it in the registry (HKLM), else the fallback's.
    /// </summary>
    public class VersionInformationProvider : IVersionInformationProvider
    {
        private readonly IRegistryUtils _registryUtils;
        private readonly IVersionInformationProvider _fallback;
        private readonly string _subKey;
        private readonly string _valueName;

        public VersionInformationProvider(IRegistryUtils registryUtils, IVersionInformationProvider fallback, string subKey, string valueName)
        {
            _registryUtils = registryUtils;
            _fallback = fallback;
            _subKey = subKey;
            _valueName = valueName;
        }

        public string GetVersion()
        {
            string version = null;
            try
            {
                version = _registryUtils?.GetValue(RegistryHive.LocalMachine, _subKey, _valueName);
            }
            catch (System.Exception)
            {
                // No registry on this platform: the fallback answers.
            }
            return string.IsNullOrEmpty(version) ? _fallback?.GetVersion() : version;
        }
    }
}
