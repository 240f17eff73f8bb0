/*
 * Picks the non-minimized TabWindow, other than the given one, that the given window overlaps the
 * most, provided the overlap exceeds a percentage threshold.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System.Linq;
    using System.Windows;

    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.UI.Tab;

    public static class GlobalWindowManagerExtensions
    {
        public static Window GetMostOverlappedWindow(this IGlobalWindowManager globalWindowManager, Window windowOnTop, double overlapPercentThreshold = 50)
        {
            if (windowOnTop == null || globalWindowManager == null)
            {
                return null;
            }

            // DefaultIfEmpty supplies one null, Aggregate returns it unchanged, and ?.Window
            // yields null when nothing exceeds the threshold. Example with 50: overlaps of 40, 60
            // and 80 leave 60 and 80, and 80 wins; on ties the later window wins.
            return globalWindowManager.GetSortedWindows()
                .Where(window => window is TabWindow && window != windowOnTop && window.WindowState != System.Windows.WindowState.Minimized)
                .Select(window => new { OverlappedPercent = window.GetOverlappedAreaAsPercentage(windowOnTop), Window = window })
                .Where(overlaps => overlaps.OverlappedPercent > overlapPercentThreshold)
                .DefaultIfEmpty()
                .Aggregate((overlap1, overlap2) => overlap1.OverlappedPercent > overlap2.OverlappedPercent ? overlap1 : overlap2)?.Window;
        }
    }
}
