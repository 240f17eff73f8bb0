using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Manages the "Most Recently Activated" z-index order for all Windows controlled by
    /// the IWindowManagerService.
    /// </summary>
    public interface IWindowZIndexComponent
    {
        /// <summary>
        /// Start watching this window for z-index changes; when the window gets focus, it becomes
        /// the most-recently-used window. 
        /// </summary>
        /// <param name="window">The window to watch</param>
        void MonitorWindowZIndexChanges(Window window);

        /// <summary>
        /// Get the count of windows registered with this instance.
        /// </summary>
        /// <returns>the count of activated windows/particpiants.</returns>
        int GetWindowCount();
    }
}
