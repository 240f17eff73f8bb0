using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Tab
{
    public static class ScreenWrapperExtensions
    {
        /// <summary>
        /// The screen that holds the largest part of the window.
        /// </summary>
        public static ScreenWrapper GetScreenWrapper(this Window window)
        {
            return new ScreenWrapper(window.GetScreen());
        }
    }
}
