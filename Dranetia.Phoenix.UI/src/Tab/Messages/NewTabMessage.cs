using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Interfaces.Streaming;

using Dranetia.Serenity.Interfaces.Custom;

using ViewModel = Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that provides a new <see cref="ViewModel.TabViewModelBase"/> object.
    /// </summary>
    public class NewTabMessage : MessageBase
    {
        /// <summary>
        /// Gets or sets the Tab.
        /// </summary>
        public ViewModel.TabViewModelBase Tab { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewTabMessage"/> class.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public NewTabMessage(ViewModel.TabViewModelBase tab)
        {
            // Carries a tab view model that has already been created, for recipients to add.
            this.Tab = tab;
        }
    }
}
