using CommonServiceLocator;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// The program's memory manager, for views that the container does not create.
    /// </summary>
    public static class MemoryManager
    {
        private static IMemoryManager _instance;

        /// <summary>
        /// The memory manager the program's container holds, unless one was set.
        /// </summary>
        public static IMemoryManager INSTANCE
        {
            get => _instance ?? (_instance = ServiceLocator.Current.GetInstance<IMemoryManager>());
            set => _instance = value;
        }
    }
}
