using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// A component representing a way to manage all windows in the application.
    /// <para>
    /// The service should provide a way to display windows for contexts, tab window items, clean them up properly and more...
    /// </para>
    /// </summary>
    public interface IWindowComponent
    {
        /// <summary>
        /// Asynchronously raise the z-index of all windows designated 'topmost'.
        /// </summary>
        void ActivateTopMostWindows();

        /// <summary>
        /// Asynchronously closes all opened windows of Type specified in the <typeparamref name="TWindow"/> argument.
        /// An Awaitable Task is return to indicate when all the windows have finished closing.
        /// </summary>
        /// <typeparam name="TWindow">Type of window that we want to close</typeparam>
        /// <param name="performCleanup">A boolean value expected to perform cleanup on windows before closing them.</param>
        Task CloseOpenedWindows<TWindow>(bool performCleanup) where TWindow : Window;

        /// <summary>
        /// Gets all opened windows of Type specified in the <typeparamref name="TWindow"/> argument.
        /// </summary>
        /// <typeparam name="TWindow">Type of window that we want to get</typeparam>
        IList<TWindow> GetOpenedWindows<TWindow>() where TWindow : Window;

        /// <summary>
        /// Returns windows in a sorted order. The non-generic form returns all registered windows.
        /// </summary>
        IEnumerable<Window> GetSortedWindows();
        /// <summary>
        /// Generic form of the sorted list. TWindow has no Window constraint here, unlike the other
        /// generic members.
        /// </summary>
        IEnumerable<TWindow> GetSortedWindows<TWindow>();

        /// <summary>
        /// Move and resize a <see cref="Window"/> according to what is specified in a <see cref="WindowContext"/>.
        /// The <see cref="WindowContext"/> specifies which <see cref="IPositionableVideoWindow"/> the window is sized against.
        /// <br />
        /// This should be used when dragging windows or changing where a window is in a dualview,
        /// making it less likely that a window will be off screen when when you show it.
        /// </summary>
        /// <remarks>
        /// Good to know:<br />
        /// There are alot of hacks in this method that are a side-effect of the size-to-content mechanism.
        /// Tab windows rely on being "Centered" before they initialize, so the ratio can be applied when they're positioned.
        /// When tab windows are resizing and are near the edge of the screen, they will resize and reposition themselves.
        /// Special conditions are checked to allow for that, but went into mainline code.
        /// <br /><br />
        /// The window position settings supports frustums of Prime Windows instead of simply storing the primary screen location.
        /// Today, only one prime window is supported.
        /// </remarks>
        /// <param name="window">The <see cref="Window"/> to be moved and resized.</param>
        /// <param name="windowContext">the contextual information about the bounding <see cref="IPositionableVideoWindow" />. This specifies the bounds of the window.</param>
        /// <param name="minimizeIfOffScreen">A boolean value indication if the window should be minimized when it is off screen.</param>
        void MoveAndResizeWindow(Window window, WindowContext windowContext, bool minimizeIfOffScreen = false);

        /// <summary>
        /// Returns the screen under the mouse cursor, for placing new windows where the user is
        /// looking.
        /// </summary>
        ScreenWrapper GetCursorScreen();

        /// <summary>
        /// Returns the window hosting the tab, or null when the tab is not yet hosted.
        /// </summary>
        Window GetParentWindowOrNull(TabViewModelBase tabViewModel);

        /// <summary>
        /// Returns the window bounds as floating-point values, taken from System.Drawing rather
        /// than WPF.
        /// </summary>
        RectangleF GetWindowRect(Window window);
    }
}
