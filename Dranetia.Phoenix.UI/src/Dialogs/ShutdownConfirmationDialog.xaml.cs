/*
 * Shutdown confirmation dialog window with two constructors. The one taking a view model assigns
 * it as DataContext before InitializeComponent, so XAML bindings resolve against it from the
 * start. The parameterless one leaves DataContext unset.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Dialogs;
using System.Windows;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for ShutdownConfirmationDialog.xaml
    /// </summary>
    public partial class ShutdownConfirmationDialog : HighVisibilityDialog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ShutdownConfirmationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel"></param>
        public ShutdownConfirmationDialog(ShutdownConfirmationDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
