// Stand-in for Esri.ArcGISRuntime.ArcGISRuntimeEnvironment: records the licence call and refuses every key.
namespace Esri.ArcGISRuntime
{
    public static class ArcGISRuntimeEnvironment
    {
        public static bool IsInitialized { get; private set; }

        public static LicenseStatus LicenseStatus { get; private set; } = LicenseStatus.Invalid;

        /// <summary>
        /// No licence can be checked here, so every key is refused.
        /// </summary>
        public static LicenseStatus SetLicense(string licenseKey)
        {
            LicenseStatus = LicenseStatus.Invalid;
            return LicenseStatus;
        }

        public static void Initialize()
        {
            IsInitialized = true;
        }
    }
}
