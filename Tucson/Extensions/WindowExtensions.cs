using System.Windows;

namespace Dranetia.Phoenix.UI.Tucson.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Lays the window out again so the video it shows follows its new size and position.
        /// </summary>
        public static void UpdateVideoPositions(this Window window)
        {
            window?.InvalidateMeasure();
            window?.UpdateLayout();
        }
    }
}
