/*
 * Code-behind for the actionable item dialog window, which keeps the view model it is given.
 */
using Humanizer;
using Dranetia.Phoenix.Common.Dialogs;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for ActionableItemDialog.xaml
    /// </summary>
    public partial class ActionableItemDialog : HighVisibilityDialog
    {
        private readonly ActionableItemDialogViewModel _viewModel;

        public ActionableItemDialog(ActionableItemDialogViewModel viewModel)
        {
            // The data context is set before InitializeComponent so the markup's bindings resolve
            // against the view model.
            DataContext = viewModel;
            _viewModel = viewModel;

            InitializeComponent();
        }
    }
}
