/*
 * Settings dialog window that closes itself with a true result when its IsDialogOpened value
 * changes to false.
 */
using System;
using System.Windows;

using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for SharedDisplaySettingsDialog.xaml
    /// </summary>
    public partial class SharedDisplaySettingsDialog : HighVisibilityDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SharedDisplaySettingsDialog()
        {
            InitializeComponent();
        }

        private void IsDialogOpenedPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Convert.ToBoolean turns a null NewValue into false, so that also closes the
                // dialog. A DialogResult on a window not shown with ShowDialog throws, and that
                // exception lands in the catch and is logged.
                bool isDialogOpened = Convert.ToBoolean(e.NewValue);
                if (!isDialogOpened)
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }
    }
}
