/*
 * Shows a tamper validation result in a dialog: WindowMode holds a TamperValidationResult,
 * TamperFree by default, for the markup to bind to. The OK button closes the dialog with a true
 * result.
 */
using Dranetia.Phoenix.Common.Dialogs;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.ExportPlayer.Models;
using static Dranetia.Phoenix.ExportPlayer.Models.ExportZipFileModel;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    public partial class TamperValidationWindow : HighVisibilityDialog
    {
        public static readonly DependencyProperty WindowModeProperty = DependencyProperty.Register(
            "WindowMode", typeof(TamperValidationResult), typeof(TamperValidationWindow),
            new FrameworkPropertyMetadata(TamperValidationResult.TamperFree));

        public TamperValidationWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true.
            DialogResult = true;
        }

        #region Bindable Properties
        public TamperValidationResult WindowMode
        {
            get => (TamperValidationResult)GetValue(WindowModeProperty);
            set => SetValue(WindowModeProperty, value);
        }
        #endregion
    }
}
