using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.ViewModel;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// A component that will facilitate the creation of tab windows and any management it deems fit.
    /// </summary>
    public interface ITabWindowComponent
    {
        /// <summary>
        /// Constructs a tab window, a special-purpose window used to display windows.
        /// <para>
        /// The newly created window will have the ViewModel attached and if requested the window will be displayed
        /// </para>
        /// <para>
        /// Two Window Contructors can be provide: WindowContext or Point.
        /// This method resolves the issue of windows "Snapping back" to the screen they originated from if the user changes windows and doesn't apply changes.
        /// </para>
        /// <para>
        /// The Tab owning the window is expected to initialize the window Left/Top/Width/Height properties; but Height is not requird.
        /// </para>
        /// <para>
        /// The tab owning the window is expected to call <see cref="IWindowComponent.MoveAndResizeWindow(Window, WindowContext, bool)" /> to move and size the window, the user may also do this by dragging the window around.
        /// Initializing the window in other ways, typically by giving it a WindowStartupLocation, will cause problems with window placement.
        /// </para>
        /// </summary>
        /// <typeparam name="TViewModel">The type of the window's view model.</typeparam>
        /// <param name="windowContext">Provides the window context of the new tab window.</param>
        /// <param name="show">Provides an option if the tab window is to be shown after creation.</param>
        /// <returns>Newly created tab window</returns>
        TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show) where TViewModel : SeViewModelBase;
        /// <summary>
        /// Reports how many windows are registered with this component. This can differ from the
        /// z-index component's count of activated windows.
        /// </summary>
        int GetRegisteredWindowsCount();
    }
}
