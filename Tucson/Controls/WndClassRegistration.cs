using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// Settings of the window class the video host windows are made with.
    /// </summary>
    public static class WndClassRegistration
    {
        public static Color WindowHostBackgroundColor { get; set; } = Colors.Black;
    }
}
