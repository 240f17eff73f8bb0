using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigureSystemConnectionWindow.xaml
    /// </summary>
    public partial class ConfigureSystemConnectionWindow : HighVisibilityDialog
    {
        private ConfigureSystemConnectionWindowViewModel ViewModel => DataContext as ConfigureSystemConnectionWindowViewModel;

        public ConfigureSystemConnectionWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the view model's result so ShowDialog returns it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Setting Dialog Result results in this exception if the window has already been closed:
            // System.Windows.InvalidOperationException: This operation is valid only while the dialog box is active, that is, after it has called ShowDialog and before the call returns a result.
            // This try/catch will close the dialog window if the exception is encountered.
            if (ViewModel != null)
            {
                try
                {
                    // Without a view model, DialogResult is left as it is.
                    DialogResult = ViewModel.DialogResult;
                }
                catch (InvalidOperationException)
                {
                }
            }
            base.OnClosing(e);
        }
    }
}
