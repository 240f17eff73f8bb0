/*
 * Converts an adapter's current zoom into a fraction of its zoom range: with min 100, max 1100 and
 * Z 600 the result is 500 / 1000 = 0.5.
 */
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces.Custom;
using System.Linq;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Extensions
{
    public static class IPtzAdapterExtensions
    {
        private const int MINIMUM_LIMIT_DEFAULT = 100;

        public static double GetZoomPercentage(this IPtzAdapter ptzAdapter)
        {
            var max = ptzAdapter.Limits.Z.Max<int>();
            // A null minimum falls back to 100.
            var min = ptzAdapter.Limits.Z.Min<int?>() ?? MINIMUM_LIMIT_DEFAULT;
            double relativeValue = (ptzAdapter.Z ?? 0) - min;
            double maxAdjusted = max - min;
            // Equal limits give 0 rather than dividing by zero.
            if (maxAdjusted == default)
            {
                return default;
            }

            return relativeValue / maxAdjusted;
        }
    }
}
