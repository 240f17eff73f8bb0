// Stand-in for the video management server's client SDK (Dranetia.Serenity): conversions of the stored enums (window state to WPF and back).
namespace Dranetia.Serenity.Resources.Custom
{
    public static class EnumExtensions
    {
        public static System.Windows.WindowState ToSystemWindowState(this WindowState state)
        {
            switch (state)
            {
                case WindowState.Maximized:
                    return System.Windows.WindowState.Maximized;
                case WindowState.Minimized:
                    return System.Windows.WindowState.Minimized;
                default:
                    return System.Windows.WindowState.Normal;
            }
        }

        public static WindowState ToDranetiaWindowState(this System.Windows.WindowState state)
        {
            switch (state)
            {
                case System.Windows.WindowState.Maximized:
                    return WindowState.Maximized;
                case System.Windows.WindowState.Minimized:
                    return WindowState.Minimized;
                default:
                    return WindowState.Normal;
            }
        }
    }
}
