/*
 * A virtual system fixed to the LOCAL_ADMIN id, wrapping a local user and named "local".
 */
namespace Dranetia.Phoenix.UI.Login
{
    public class LocalSystem : VirtualSystem
    {
        public const string LOCAL_ID = "LOCAL_ADMIN";

        public LocalSystem(string userName) : base(LOCAL_ID, new LocalUser(userName))
        {
            Name = "local";
        }
    }
}
