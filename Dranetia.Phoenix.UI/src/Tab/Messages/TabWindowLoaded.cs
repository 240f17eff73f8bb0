using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Util.WindowManager;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that it indicates the Tab Window has been loaded.
    /// </summary>
    public class TabWindowLoaded : MessageBase
    {
        public TabWindow Window { get; set; }

        /// <summary>
        /// The window that finished loading.
        /// </summary>
        public TabWindowLoaded(TabWindow window)
        {
            Window = window;
        }
    }
}
