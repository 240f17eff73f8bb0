using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message to notify when a tab changes from one to another.
    /// </summary>
    public class SelectedTabChangedMessage : MessageBase
    {
        /// <summary>
        /// Gets or sets the tab view model.
        /// </summary>
        public TabViewModelBase TabViewModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedTabChangedMessage"/> class.
        /// </summary>
        /// <param name="tabViewModel">The tab view model.</param>
        public SelectedTabChangedMessage(TabViewModelBase tabViewModel)
        {
            // The tab that selection has moved to.
            this.TabViewModel = tabViewModel;
        }
    }
}
