using System;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Higher-ordered interface that controls the lifecycle of this application. Startup/SessionCreation,
    /// LogoffApplication, ExitApplication and so forth are managed by this interface.
    /// </summary>
    public interface IApplicationLifecycle
    {
        /// <summary>
        /// Interface to cancel all the exports that are queued or downloading
        /// </summary>
        void CancelAllDownloadingExports();

        /// <summary>
        /// To Shutdown the dependencies inside Export Player
        /// </summary>
        void ShutDownExportPlayer();

        /// <summary>
        /// Determines if the application can be exited or a logout can be performed without
        /// causing data loss (or otherwise producing unintended consequences)
        /// </summary>
        /// <returns>
        /// Tuple as follows.
        ///   <item>
        ///   <description>
        ///   Item 1 is true when the user can exit or logout without issue. False when
        ///   data loss or other complications would be a result of an exit/logout operation.
        ///   </description>
        ///   </item>
        ///   <item>
        ///   <description>
        ///   Item 2 is null when Item 1 is true. When Item 1 is false, Item 2 contains an
        ///   error message that should be displayed to the user.
        ///   </description>
        ///   </item>
        /// </returns>
        Tuple<bool, string> IsReadyToLogOffOrExitApplication();

        /// <summary>
        /// This begins the process of exiting the application. The user will be asked to
        /// confirm before the application fully exits.
        /// </summary>
        /// <param name="ownerWindow">An existing window that owns the 'prompt' dialog.</param>
        void PromptToExitApplication(Window ownerWindow = null);

        /// <summary>
        /// This terminates the application running on this workstation.
        /// </summary>
        void ShutdownApplication();

        /// <summary>
        /// Called when the Phoenix client is launched. Initializes the application within a
        /// user session. The user provides their login name, password and session options
        /// in order to create a session where the user can begin to configure their views.
        /// </summary>
        Task Startup();
    }
}
