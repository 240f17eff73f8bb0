using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Interaction logic for TabHeaderBar.xaml
    /// </summary>
    public partial class TabHeaderBar
    {
        private object _parentMessengerToken;
        private TabWindow _parentWindow;
        private readonly TabSaveAsHandler _saveAsHandler;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TabHeaderBar()
        {
            this.InitializeComponent();

            //event handlers
            this.Loaded += TabHeaderBar_Loaded;
            this.Unloaded += TabHeaderBar_Unloaded;
            this.DataContextChanged += TabHeaderBar_DataContextChanged;

            _saveAsHandler = new TabSaveAsHandler();
        }

        /// <summary>
        /// Find the tab view model
        /// </summary>
        public TabViewModel ViewModel => this.DataContext as TabViewModel;

        #region Event handlers
        /// <summary>
        /// User control is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabHeaderBar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The parent window is only reachable once the control is in the visual tree,
                // which is why this runs in Loaded and not in the constructor.
                _parentWindow = this.FindVisualParent<TabWindow>();
                // The handler is rebound with the parent window. DataContextChanged may have run
                // earlier, while _parentWindow was still null.
                _saveAsHandler.SetViewModel(this.ViewModel, _parentWindow);
                if (_parentWindow != null)
                {
                    // The window's token scopes close-popup messages to this window, so popups in
                    // other windows stay open.
                    _parentMessengerToken = _parentWindow.MessengerToken;
                    Messenger.Default.Register<ClosePopupMessage>(this, _parentMessengerToken, OnClosePopupMessageReceived);
                }
            }
            catch (Exception exc)
            {
                // Failures while binding are only logged, so a header without a window still
                // loads.
                Log.DebugException(exc);
            }
        }

        /// <summary>
        /// User control is unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabHeaderBar_Unloaded(object sender, RoutedEventArgs e)
        {
            _saveAsHandler.Reset();
            // Unregisters every message this control registered, so an unloaded header receives no
            // further messages.
            Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Close popup message arrived. Close the sync popup
        /// </summary>
        /// <param name="msg"></param>
        private void OnClosePopupMessageReceived(ClosePopupMessage msg)
        {
            this.syncPopupButton.IsChecked = false;
        }

        /// <summary>
        /// Data context changed. Update saveas logic based on the new viewmodel
        /// </summary>
        private void TabHeaderBar_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // _parentWindow may still be null if this fires before Loaded. Loaded rebinds it.
            _saveAsHandler.SetViewModel(this.ViewModel, _parentWindow);
        }

        private void gridLayoutListView_ClosePopup(object sender, EventArgs e)
        {
            this.cellGridsMenuButton.IsChecked = false;
        }

        #endregion

    }
}
