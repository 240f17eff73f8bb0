using System.Windows;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Shared.EventViewer.Views;

namespace Dranetia.Phoenix.UI.Events
{
	public partial class EventViewerWindow : DialogWindow
	{
		public EventViewerWindow()
		{
			InitializeComponent();

			// The shared event viewer shows the view model this window's view model feeds.
			if (DataContext is EventViewerWindowViewModel viewModel)
			{
				eventViewerHost.Content = new EventViewerView(viewModel.EventViewerViewModel);
			}
		}

		/// <summary>
		/// Ends the view model's messenger registrations when the window closes.
		/// </summary>
		private void DialogWindow_Closed(object sender, System.EventArgs e)
		{
			(DataContext as ICleanup)?.Cleanup();
		}
	}
}
