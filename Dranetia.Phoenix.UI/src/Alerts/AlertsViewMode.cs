/*
 * Names the display modes for alerts: a window footer or two banner windows.
 */
namespace Dranetia.Phoenix.UI.Alerts
{
    public enum AlertsViewMode
    {
        WINDOW_FOOTER,
        DISMISSABLE_BANNER_WINDOW,
        ACKNOWLEDGABLE_BANNER_WINDOW
    }
}
