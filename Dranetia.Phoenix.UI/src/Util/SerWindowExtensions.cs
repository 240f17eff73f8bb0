/*
 * Compares and positions serializable windows against screen bounds.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Dranetia.Serenity.Interfaces.Custom;

    public static class SerWindowExtensions
    {
        public static bool MatchesBounds(this ISerWindow w, Screen s)
        {
            var wTop = w.Top;
            var wLeft = w.Left;
            var wWidth = w.Width;
            var wHeight = w.Height;

            var sTop = s.Bounds.Top;
            var sLeft = s.Bounds.Left;
            var sWidth = s.Bounds.Width;
            var sHeight = s.Bounds.Height;

            // True only when all four values match exactly; a window one pixel off does not match.
            return wTop == sTop && wLeft == sLeft && wWidth == sWidth && wHeight == sHeight;
        }

        public static System.Windows.Point TopLeft(this ISerWindow w)
        {
            return new System.Windows.Point((int)w.Top, (int)w.Left);
        }

        public static double DistanceTo(this ISerWindow w, Screen s)
        {
            return Tab.Navigation.WindowSizeHelper.DistanceTo(w.TopLeft(), new System.Windows.Point(s.Bounds.Top, s.Bounds.Left));
        }

        /// <summary>
        /// Marks the window maximized, then copies the bounds while raising Top and Left to at
        /// least the virtual screen's origin; Width and Height are copied unchanged. Example: with
        /// VirtualScreenLeft -1920 and bounds.Left -2000, Left becomes -1920.
        /// </summary>
        public static void MaximizeOn(this ISerWindow w, Rectangle bounds)
        {
            w.WindowState = Serenity.Resources.Custom.WindowState.Maximized;
            w.Top = Math.Max(bounds.Top, System.Windows.SystemParameters.VirtualScreenTop);
            w.Left = Math.Max(bounds.Left, System.Windows.SystemParameters.VirtualScreenLeft);
            w.Width = bounds.Width;
            w.Height = bounds.Height;
        }
    }
}
