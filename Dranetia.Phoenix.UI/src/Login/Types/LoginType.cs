/*
 * Lists the login kinds: local admin, single system or multiple systems.
 */
namespace Dranetia.Phoenix.UI.Login.Types
{
    public enum LoginType
    {
        LocalAdmin = 0,
        SingleSystem = 1,
        MultiSystem = 2,
    }
}
