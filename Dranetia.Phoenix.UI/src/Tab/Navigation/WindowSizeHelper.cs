/*
 * Extension helpers that give a WPF window's position and size with a maximized window's 9-unit
 * border removed, plus edge midpoints and point distances that NavigationManager uses to rank
 * neighbouring windows. For maximized windows, the left and top come from Window's private
 * _actualLeft and _actualTop fields through reflection and are moved inward by 9, while width and
 * height shrink by 18. Windows in any other state use Left, Top, ActualWidth and ActualHeight
 * unchanged. A fullscreen region also relates windows to WinForms Screen working areas.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Tab.Navigation
{
    public static class WindowSizeHelper
    {

        /// <summary>
        /// Border thickness removed from each side of a maximized window.
        /// </summary>
        private const double CHROME_SIZE = 9;
        private const double FULLSCREEN_PIXEL_OFFSET = 1;

        /// <summary>
        /// Example: a maximized window with an actual left of -9 reports 0.
        /// </summary>
        public static double GetWindowLeftAdjusted(this Window window)
        {
            double left = GetWindowActualLeft(window);
            if (window.WindowState == WindowState.Maximized)
            {
                left += CHROME_SIZE;
            }
            return left;
        }

        #region fullscreen utilities
        /// <summary>
        /// Returns the working area of the monitor holding the window's handle, as an integer
        /// System.Drawing rectangle.
        /// </summary>
        public static System.Drawing.Rectangle GetScreenDimensionsForWindow(Window window)
        {
            return Screen.FromHandle(new WindowInteropHelper(window).Handle).WorkingArea;
        }

        /// <summary>
        /// Tests a point 9 units inside the window's top-left screen position. Coordinates are
        /// truncated to int before the containment check.
        /// </summary>
        public static bool IsWindowWithinScreen(Window window, System.Drawing.Rectangle rectangle)
        {
            var pointZeroZero = window.PointToScreen(new System.Windows.Point(0, 0));
            pointZeroZero.X += CHROME_SIZE;
            pointZeroZero.Y += CHROME_SIZE;

            return rectangle.Contains((int)pointZeroZero.X, (int)pointZeroZero.Y);
        }

        /// <summary>
        /// Compares only the vertical position, inclusive of both the top and bottom bounds.
        /// </summary>
        public static bool IsWindowWithinHorizontalPlane(Window window, System.Drawing.Rectangle screen)
        {
            var windowPosition = window.PointToScreen(new System.Windows.Point(0, 0));
            windowPosition.Y += CHROME_SIZE;
            return windowPosition.Y >= screen.Top && windowPosition.Y <= screen.Y + screen.Height;
        }
        /// <summary>
        /// Compares only the horizontal position, inclusive of both the left and right bounds.
        /// </summary>
        public static bool IsWindowWithinVerticalPlane(Window window, System.Drawing.Rectangle screen)
        {
            var windowPosition = window.PointToScreen(new System.Windows.Point(0, 0));
            windowPosition.X += CHROME_SIZE;
            return windowPosition.X >= screen.Left && windowPosition.X <= screen.X + screen.Width;
        }
        /// <summary>
        /// A normal window reports its screen's working-area width, a maximized one reports
        /// ActualWidth minus 18, and a minimized one reports ActualWidth unchanged.
        /// </summary>
        public static double GetWindowWidthAsMaximizedAdjusted(Window window)
        {
            var width = window.ActualWidth;
            if (window.WindowState == WindowState.Normal)
            {
                width = WindowSizeHelper.GetScreenDimensionsForWindow(window).Width;
            }
            if (window.WindowState == WindowState.Maximized)
            {
                width -= CHROME_SIZE * 2;
            }
            return width;
        }
        #endregion
        /// <summary>
        /// Example: a maximized window with ActualWidth 1938 reports 1920.
        /// </summary>
        public static double GetWindowWidthAdjusted(this Window window)
        {
            double width = window.ActualWidth;
            if (window.WindowState == WindowState.Maximized)
            {
                width -= CHROME_SIZE * 2;
            }
            return width;
        }

        /// <summary>
        /// Same rules as the width variant: working-area height for a normal window, ActualHeight
        /// minus 18 when maximized, and raw ActualHeight otherwise.
        /// </summary>
        public static double GetWindowHeightAsMaximizedAdjusted(Window window)
        {
            var height = window.ActualHeight;
            if (window.WindowState == WindowState.Normal)
            {
                var screen = Screen.FromHandle(new WindowInteropHelper(window).Handle);
                height = screen.WorkingArea.Height;
            }
            if (window.WindowState == WindowState.Maximized)
            {
                height -= CHROME_SIZE * 2;
            }
            return height;
        }

        public static double GetWindowHeightAdjusted(this Window window)
        {
            double height = window.ActualHeight;
            if (window.WindowState == WindowState.Maximized)
            {
                height -= CHROME_SIZE * 2;
            }
            return height;
        }

        /// <summary>
        /// Mirrors GetWindowLeftAdjusted on the vertical axis.
        /// </summary>
        public static double GetWindowTopAdjusted(this Window window)
        {
            double top = GetWindowActualTop(window);
            if (window.WindowState == WindowState.Maximized)
            {
                top += CHROME_SIZE;
            }
            return top;
        }

        /// <summary>
        /// The field is read by reflection only when the window is maximized.
        /// </summary>
        private static double GetWindowActualLeft(Window window)
        {
            if (window.WindowState == WindowState.Maximized)
            {
                return (double)typeof(Window).GetField("_actualLeft", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
            }
            return window.Left;
        }

        private static double GetWindowActualTop(Window window)
        {
            if (window.WindowState == WindowState.Maximized)
            {
                return (double)typeof(Window).GetField("_actualTop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
            }
            return window.Top;
        }

        /// <summary>
        /// Midpoint of the right edge, used as the target point when moving left into this window.
        /// </summary>
        public static System.Windows.Point RightSideCenterPoint(this Window window)
        {
            double x = window.GetWindowLeftAdjusted() + window.GetWindowWidthAdjusted();
            double y = window.GetWindowTopAdjusted() + window.GetWindowHeightAdjusted() / 2;
            return new System.Windows.Point(x, y);
        }

        public static System.Windows.Point LeftSideCenterPoint(this Window window)
        {
            double x = window.GetWindowLeftAdjusted();
            double y = window.GetWindowTopAdjusted() + window.GetWindowHeightAdjusted() / 2;
            return new System.Windows.Point(x, y);
        }

        public static System.Windows.Point TopSideCenterPoint(this Window window)
        {
            double x = window.GetWindowLeftAdjusted() + window.GetWindowWidthAdjusted() / 2;
            double y = window.GetWindowTopAdjusted();
            return new System.Windows.Point(x, y);
        }

        public static System.Windows.Point BottomSideCenterPoint(this Window window)
        {
            double x = window.GetWindowLeftAdjusted() + window.GetWindowWidthAdjusted() / 2;
            double y = window.GetWindowTopAdjusted() + window.GetWindowHeightAdjusted();
            return new System.Windows.Point(x, y);
        }

        public static double DistanceTo(this System.Windows.Point point1, System.Windows.Point point2)
        {
            return Math.Sqrt(point1.SquaredDistanceTo(point2));
        }

        /// <summary>
        /// Leaving out the square root keeps the same nearest-first order while saving work. For
        /// example, (0,0) to (3,4) gives 25, and DistanceTo gives 5.
        /// </summary>
        public static double SquaredDistanceTo(this System.Windows.Point point1, System.Windows.Point point2)
        {
            double xDistance = point2.X - point1.X;
            double yDistance = point2.Y - point1.Y;
            return xDistance * xDistance + yDistance * yDistance;
        }
    }
}
