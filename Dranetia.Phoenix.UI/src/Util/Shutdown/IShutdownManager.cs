using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    /// <summary>
    /// Contract for closing cells, tabs, containers and windows while tracking the work each close
    /// starts. Disposing it ends that tracking.
    /// </summary>
    public interface IShutdownManager : IDisposable
    {
        /// <summary>
        /// Returns the number of tasks being tracked (shutdown/unsaved-changes-check et c.)
        /// </summary>
        int PendingTasksCount
        {
            // Counts tracked work still in flight. Zero means no close, shutdown or
            // unsaved-changes check is outstanding.
            get;
        }

        Task RequestClose(CellViewModelBase shutdownObject);
        /// <summary>
        /// Same as closing the cell, but also passes an object of any type to stand in for the cell
        /// being closed.
        /// </summary>
        Task RequestClose<U>(CellViewModelBase shutdownObject, U swapObject);

        ///<summary>
        ///This method is used to Shutdown the cell without any interuption to the user.
        ///
        ///This gives the flexibility to control whether the video player should remain open or close based on multiple scenarios.
        ///</summary>
        Task RequestClose(CellViewModelBase shutdownObject, string dataSourceId, DateTime? time);
        /// <summary>
        /// Each UI level has its own overload, so the compile-time type of the argument decides
        /// which close path runs.
        /// </summary>
        Task RequestClose(TabViewModelBase shutdownObject);
        Task RequestClose(TabContainerViewModel shutdownObject);
        Task RequestClose(TabWindowViewModel shutdownObject);
        /// <summary>
        /// Prompt the user if we should exit or just allow the app to close cleanly.
        ///
        /// __At this time__, this method ends the whole session. The method is named RequestExitApplication
        /// because this is likely to change in the future. When we take steps to support Edge, we are very likely
        /// to determine that the user can "Switch User" without exiting the application.
        /// </summary>
        void RequestExitApplication(bool saveWorkspace = false);

        /// <summary>
        /// Prompt the user if we should log-off or just allow the logout to complete cleanly.
        ///
        /// __At this time__, this method ends the prime window but keeps the rest of the app running.
        /// The user will arrive at the login screen when the method returns true. Returning false
        /// means the user isn't logging out.
        /// </summary>
        Task RequestLogoffApplication(bool saveWorkspace = false);

        /// <summary>
        /// Generic close for any object. The caller passes closeAction to do the actual close, and
        /// it receives a bool outcome. cancelClose is false unless given.
        /// </summary>
        Task RequestClose<T>(T shutdownObject, Action<bool> closeAction, bool cancelClose = false);
        /// <summary>
        /// Same as the generic close, but also passes a swapped-in object of any type along with
        /// the request.
        /// </summary>
        Task RequestClose<T, U>(T shutdownObject, Action<bool> closeAction, U swappedObject, bool cancelClose = false); 
    }
}
