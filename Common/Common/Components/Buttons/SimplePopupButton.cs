using System;
using System.Windows;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A popup button whose content is what its popup shows.
    /// </summary>
    public class SimplePopupButton : BasePopupButton
    {
        /// <summary>
        /// Raised before the popup opens, so its content can be put in place.
        /// </summary>
        public event EventHandler PopupOpening;

        /// <summary>
        /// Raised once the popup is open.
        /// </summary>
        public event EventHandler PopupOpened;

        protected override void OnChecked(RoutedEventArgs e)
        {
            PopupOpening?.Invoke(this, EventArgs.Empty);
            base.OnChecked(e);
            PopupOpened?.Invoke(this, EventArgs.Empty);
        }
    }
}
