using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// The UserSession Interface allows Child windows to request a LogOff.
    /// </summary>
    public interface IUserSession
    {
        /// <summary>
        /// Initaites exit application asynchronously
        /// </summary>
        /// <param name="ownerWindow">Window that owns this dialog.</param>
        void PromptToExitApplication(Window ownerWindow);

        /// <summary>
        /// Initiates Log Off (user switching) of the Application.
        /// This method is called by the Top Bar Control.
        /// </summary>
        void PromptToLogOff();

        /// <summary>
        /// Work to be performed when the User is switching.
        /// </summary>
        Task LogOff();

        /// <summary>
        /// Log in
        /// </summary>
        Task UserLoggedIn(ISerSystem system, ISerUser user);

        /// <summary>
        /// Log out
        /// </summary>
        Task UserLoggedOut();
    }
}
