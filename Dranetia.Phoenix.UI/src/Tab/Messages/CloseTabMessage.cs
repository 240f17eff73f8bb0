using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message to close the passed in <see cref="TabViewModelBase"/> if it is open.
    /// </summary>
    public class CloseTabMessage : MessageBase
    {
        /// <summary>
        /// Gets or sets the Tab.
        /// </summary>
        public TabViewModelBase Tab { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseTabMessage"/> class.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public CloseTabMessage(TabViewModelBase tab)
        {
            // Recipients close the tab only if it is open.
            this.Tab = tab;
        }
    }
}
