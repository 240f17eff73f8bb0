// Stand-in for Esri.ArcGISRuntime.ArcGISRuntimeEnvironment: refuses every licence key.
namespace Esri.ArcGISRuntime
{
    public static class ArcGISRuntimeEnvironment
    {
        /// <summary>
        /// No licence can be checked here, so every key is refused.
        /// </summary>
        public static LicenseStatus SetLicense(string licenseKey)
        {
            return LicenseStatus.Invalid;
        }

        public static void Initialize()
        {
        }
    }
}
