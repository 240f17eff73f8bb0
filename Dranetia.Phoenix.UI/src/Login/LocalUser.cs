/*
 * A VirtualUser whose constructor fixes every base argument except the name.
 */
namespace Dranetia.Phoenix.UI.Login
{
    public class LocalUser : VirtualUser
    {
        public LocalUser(string name)
            : base(name, "Local", "Admin", "ADMIN", true)
        {
        }
    }
}
