/*
 * Code-behind for the alerts icon control. When its popup opens, it takes the AlertsView held by
 * the view model's alerts manager, detaches it from its current parent, and places it in the
 * popup's wrapper. The view model is read from DataContext on each access.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    ///    Interaction logic for AlertsIconView.xaml
    /// </summary>
    public partial class AlertsIconView : UserControl
    {
        #region Constructors

        public AlertsIconView()
        {
            InitializeComponent();
            this.Unloaded += AlertsIconView_Unloaded;
        }

        #endregion

        private void AlertsIconView_Unloaded(object sender, RoutedEventArgs e) { }

        #region Methods

        /// <summary>
        /// Handles the notifications popup button's PopupOpening event
        /// </summary>
        private void PopupOpening(object sender, EventArgs e)
        {
            AlertsView alertsView = this.ViewModel.AlertsManager.AlertsView;
            if (alertsView.Parent != null)
            {
                // A WPF element can have only one parent, so assigning it to the wrapper while it
                // is still attached elsewhere would throw.
                alertsView.Parent.RemoveChild(alertsView);
            }

            alertsViewWrapper.Child = alertsView;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Provides a way to access the view's ViewModel.
        /// </summary>
        public AlertsIconViewModel ViewModel
        {
            get
            {
                return DataContext as AlertsIconViewModel;
            }
        }

        #endregion
    }
}
