namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// A virtual user to use if the client is in Multi-Site Access mode.
    /// </summary>
    public class MSAUser : VirtualUser
    {
        /// <summary>
        /// The account fields are fixed MSA placeholders. Only the name passed in varies, and the
        /// last argument is false, unlike LocalUser.
        /// </summary>
        public MSAUser(string name) : base(name, "MSA", "Mode", "MSA", false)
        {
        }
    }
}
