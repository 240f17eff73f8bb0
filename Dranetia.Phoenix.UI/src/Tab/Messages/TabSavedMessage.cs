using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that a tab has been saved
    /// This will be published after the save has been completed.
    /// </summary>
    public class TabSavedMessage : MessageBase
    {
        /// <summary>
        /// Gets the Tab.
        /// </summary>
        public TabViewModelBase Tab { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabSavedMessage"/> class.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public TabSavedMessage(TabViewModelBase tab)
        {
            // Published only after the save has completed.
            this.Tab = tab;
        }
    }
}
