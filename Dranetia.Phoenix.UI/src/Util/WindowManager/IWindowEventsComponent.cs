using System;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Handles window close events and decides whether the session should end once no windows
    /// remain.
    /// </summary>
    public interface IWindowEventsComponent
    {
        /// <summary>
        /// Handler for a window that is closed by a user. We don't necessarily know
        /// all possible situations where the window can close, so this is incomplete.
        /// However this method will check the count of windows left open and complete
        /// closing the session if needed. This method causes no action if there are
        /// still opened windows.
        /// </summary>
        void ChildWindow_Closed(object sender, EventArgs e);

        /// <summary>
        /// Returns true only when it started a shutdown because no windows were left open.
        /// </summary>
        bool ShutdownIfAllWindowsClosed();
    }
}
