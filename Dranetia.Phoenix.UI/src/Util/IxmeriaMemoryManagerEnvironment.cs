namespace Dranetia.Phoenix.UI.Util
{
    using Dranetia.Phoenix.Services.Video;
    using Dranetia.Phoenix.UI.Util.WindowManager;

    /// <summary>
    /// A POCO class for carrying initial settings for the IxmeriaMemoryManager.
    /// </summary>
    public class IxmeriaMemoryManagerEnvironment
    {
        /// <param name="tucsonControllerFactory">The object that spins up new Tucson tuners.</param>
        /// <param name="windowComponent">Manages the collection of opened windows.</param>
        /// <param name="windowZIndexComponent">Manages the z-index of windows within z-index groups.</param>
        /// <param name="tabWindowComponent">Manages the collection of tab windows.</param>
        public IxmeriaMemoryManagerEnvironment(
            ITucsonControllerFactory tucsonControllerFactory,
            IWindowComponent windowComponent,
            IWindowZIndexComponent windowZIndexComponent,
            ITabWindowComponent tabWindowComponent)
        {
            // Holds the dependencies IxmeriaMemoryManager needs for cleanup and statistics; every
            // member is read-only once built.
            this.TucsonControllerFactory = tucsonControllerFactory;
            this.WindowComponent = windowComponent;
            this.WindowZIndexComponent = windowZIndexComponent;
            this.TabWindowComponent = tabWindowComponent;
        }

        public ITucsonControllerFactory TucsonControllerFactory { get; }

        public IWindowComponent WindowComponent { get; }

        public IWindowZIndexComponent WindowZIndexComponent { get; }

        public ITabWindowComponent TabWindowComponent { get; }
    }
}
