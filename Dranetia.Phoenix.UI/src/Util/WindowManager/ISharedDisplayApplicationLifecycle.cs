namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Higher-ordered interface that controls the lifecycle of this application. Startup/SessionCreation,
    /// LogoffApplication, ExitApplication and so forth are managed by this interface.
    /// </summary>
    public interface ISharedDisplayApplicationLifecycle : IApplicationLifecycle
    {
        /// <summary>
        /// Explicitly indicates that this shutdown of the Phoenix Client is user initiated, either by exiting the application
        /// or logging off while visible.
        /// </summary>
        void UpdateUserInitiatedShutdown(bool didUserInitiateShutdown);
    }
}
