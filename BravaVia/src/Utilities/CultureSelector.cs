using System.Globalization;
using System.Threading;

namespace BravaVia.Utilities
{
    /// <summary>
    /// Chooses the culture of the installer's texts.
    /// </summary>
    public class CultureSelector
    {
        /// <summary>
        /// The user's UI language, applied to this thread; resources fall back to the neutral
        /// strings where no translation exists.
        /// </summary>
        public CultureInfo SetCulture()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            return culture;
        }
    }
}
