/*
 * Connects the header bar's lifetime events to a save-as handler. On load it finds the enclosing
 * TabWindow and passes it, with the current TabViewModel, to the handler. A later DataContext
 * change sends the new view model along with the cached window. On unload the handler is reset and
 * the control drops its messenger registrations.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab
{
    /// <summary>
    /// Interaction logic for TrafficXpertTabHeaderBar.xaml
    /// </summary>
    public partial class TrafficXpertTabHeaderBar : UserControl
    {
        /// <summary>
        /// Stays null until Loaded runs, so a DataContext change that comes before loading hands
        /// the handler a null window.
        /// </summary>
        private TabWindow _parentWindow;

        private readonly TabSaveAsHandler _saveAsHandler;

        public TrafficXpertTabHeaderBar()
        {
            InitializeComponent();

            //From http://stackoverflow.com/questions/3966836/wpf-mvvm-when-and-where-to-load-save-vm-data
            Loaded += TabHeaderBar_Loaded;

            Unloaded += TabHeaderBar_Unloaded;

            DataContextChanged += TabHeaderBar_DataContextChanged;

            _saveAsHandler = new TabSaveAsHandler();
        }

        public TabViewModel ViewModel => DataContext as TabViewModel;

        private void TabHeaderBar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _parentWindow = this.FindVisualParent<TabWindow>();

                _saveAsHandler.SetViewModel(ViewModel, _parentWindow);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void TabHeaderBar_Unloaded(object sender, RoutedEventArgs e)
        {
            _saveAsHandler.Reset();

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        private void TabHeaderBar_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _saveAsHandler.SetViewModel(ViewModel, _parentWindow);
        }

        /// <summary>
        /// Clears the menu button's checked state when the layout list view raises its close-popup
        /// event.
        /// </summary>
        private void gridLayoutListView_ClosePopup(object sender, EventArgs e)
        {
            cellGridsMenuButton.IsChecked = false;
        }
    }
}
