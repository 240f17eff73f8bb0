/*
 * Code-behind for the progress dialog window, which sets its view model as the data context before
 * loading the markup.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Dialogs
{
	/// <summary>
	/// Interaction logic for ProgressDialog.xaml
	/// </summary>
	public partial class ProgressDialog : DialogWindow
	{
		public ProgressDialog(ProgressDialogViewModel viewModel)
		{
			DataContext = viewModel;
			InitializeComponent();
		}
	}
}
