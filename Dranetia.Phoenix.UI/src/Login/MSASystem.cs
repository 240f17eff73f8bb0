namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// A Virtual system to use if the client is in Multi-Site Access mode.
    /// </summary>
    public class MSASystem : VirtualSystem
    {
        /// <summary>
        /// This is the fixed identifier the base VirtualSystem receives for every Multi-Site Access
        /// session, whatever the user name.
        /// </summary>
        public const string LOCAL_ID = "MSA_MODE";

        /// <summary>
        /// Creates a virtual system for the given user in Multi-Site Access mode.
        /// </summary>
        public MSASystem(string userName) : base(LOCAL_ID, new MSAUser(userName))
        {
            Name = "MSA_Mode";
        }
    }
}
