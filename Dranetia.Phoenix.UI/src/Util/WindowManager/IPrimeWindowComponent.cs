using Dranetia.Phoenix.UI.Prime;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>The prime window manager is responsible for Prime Window creation/configuration.</summary>
    public interface IPrimeWindowComponent
    {
        /// <summary>
        /// Creates the prime window.
        /// </summary>
        /// <returns>
        /// The constructed prime window.
        /// NULL if there was an issue creating the window. <seealso cref="PrimeWindow.HasInitializationProblems" />
        /// </returns>
        PrimeWindow NewPrimeWindow(Point? windowPosition, double? height);

        /// <returns>
        /// The specified window.
        /// NULL if there was an issue creating the window.
        /// </returns>
        PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext);
    }
}
