/*
 * This code-behind for a WPF view moves keyboard focus to its ShowConfigurationButton, through the
 * dispatcher, each time the view becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Login
{
    public partial class ConfigurationRequiredView
    {
        public ConfigurationRequiredView()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the view leaves focus untouched.
            if (IsVisible)
            {
                ShowConfigurationButton.DispatcherFocus(Dispatcher);
            }
        }
    }
}
