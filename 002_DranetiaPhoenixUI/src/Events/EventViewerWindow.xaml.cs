using System.Windows;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Events
{
	public partial class EventViewerWindow : DialogWindow
	{
		public EventViewerWindow()
		{
			InitializeComponent();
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
