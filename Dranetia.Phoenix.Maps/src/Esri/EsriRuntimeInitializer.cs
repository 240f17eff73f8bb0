using System.Windows;
using Esri.ArcGISRuntime;

namespace Dranetia.Phoenix.Maps.Esri
{
    /// <summary>
    /// Boilerplate set up for the ESRI runtime
    /// </summary>
    /// <remarks>
    /// ArcGISRuntimeEnvironment.Initialize is normally done during the startup of a main view window.
    /// It's EXTREMELY important for library/dll projects that this is done to set the process up
    /// to allocate resources with a valid authorization key.
    /// </remarks>
    public static class EsriRuntimeInitializer
    {
        /// <summary>
        /// Initializes the runtime license and environment
        /// </summary>
        public static void Initialize()
        {
            //! DO NOT EVER CHANGE THIS WITHOUT ARTICULATING IT FIRST
            //! ==========
            //! The error message that gets thrown when this license isn't present is highly technical and will stump you
            //! regarding why everything broke
            //! ==========
            //! WARNING WARNING WARNING
            ArcGISRuntimeEnvironment.SetLicense(
                "YOUR_ARCGIS_RUNTIME_LICENSE_KEY");
            //! WARNING WARNING WARNING

            ArcGISRuntimeEnvironment.Initialize();
        }
    }
}
