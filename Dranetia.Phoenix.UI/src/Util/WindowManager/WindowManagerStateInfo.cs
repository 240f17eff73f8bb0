/*
 * Mutable state read and written by the window-manager components: a map of tracked windows, the
 * current prime view, and flags for exit, closing, login/logout, session-expiry handling and
 * shared display mode.
 */
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Prime;
using System.Collections.Generic;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
	public class WindowManagerStateInfo
	{
		public bool SerenitySessionExpiredOperationInProgress { get; set; }

		/// <summary>
		/// Value is the ordering key; GetSortedWindows lists windows with higher values first.
		/// </summary>
		public IDictionary<Window, int> Windows { get; } = new Dictionary<Window, int>();


		public bool AppExiting { get; set; }

		public bool IsWindowClosing { get; set; }

		public bool UserLoginLogoutOperation { get; set; }

		public PrimeView PrimeView { get; set; }

		/// <summary>
		/// Null when there is no prime view or its DataContext is not a PrimeViewModel.
		/// </summary>
		public PrimeViewModel PrimeViewModel
		{
			get
			{
				if (PrimeView == null)
				{
					return null;
				}
				return PrimeView.DataContext as PrimeViewModel;
			}
		}

		public bool IsSharedDisplayMode { get; set; }

		public ProgressDialog UpdateProgressDialog { get; set; }
	}
}
