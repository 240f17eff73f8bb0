using System.Globalization;
using System.Threading;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Chooses the culture of the user interface: the user's own.
    /// </summary>
    public class CultureSelector
    {
        public CultureInfo SetCulture()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            return culture;
        }
    }
}
