/*
 * Names four shutdown kinds: logout, shutdown, workspace switch, closing all windows.
 */
namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    public enum ShutdownOptions
    {
        Logout,
        Shutdown,
        SwitchWorkspace,
        CloseAllWindows
    }
}
