/*
 * What closed a tab window: its close button, a tab close button, or something else.
 */
namespace Dranetia.Phoenix.UI.Tab
{
    public enum TabWindowCloseReason
    {
        WINDOW_CLOSE_BUTTON,
        TAB_CLOSE_BUTTON,
        OTHER,
    }
}
