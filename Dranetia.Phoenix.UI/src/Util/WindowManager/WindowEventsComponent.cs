/*
 * Handles child-window Closed events for the window manager: it detaches the prime view from a
 * closing dock host, tells listeners that a tab window's active window closed, and exits the
 * application once only the expected baseline windows remain. The application-exiting and
 * login/logout flags in WindowManagerStateInfo suppress this work.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Diagnostics;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
	public class WindowEventsComponent : IWindowEventsComponent
	{
		private readonly WindowManagerStateInfo _stateInfo;

		private readonly IApplicationLifecycle _appLifecycleComponent;

		private readonly System.Lazy<IPrimeDockManager> _primeDockManager;

		public WindowEventsComponent(WindowManagerStateInfo stateInfo, IApplicationLifecycle appLifecycleComponent, System.Lazy<IPrimeDockManager> primeDockManager)
		{
			_stateInfo = stateInfo;
			_appLifecycleComponent = appLifecycleComponent;
			_primeDockManager = primeDockManager;
		}

		public void ChildWindow_Closed(object sender, EventArgs e)
		{
			// Nothing is done during application exit.
			if (_stateInfo.AppExiting)
			{
				return;
			}
			// If the closing window currently hosts the prime view, the prime view is removed from
			// it.
			if (_primeDockManager.Value.PrimeCurrentWindow == sender)
			{
				_primeDockManager.Value.PrimeCurrentWindow.RemovePrime(_stateInfo.PrimeView);
			}
			if (sender is TabWindow tabWindow && tabWindow.ViewModel != null && tabWindow.ViewModel.TabCVM != null)
			{
				Messenger.Default.Send(new CloseSerWindowMessage(tabWindow.ViewModel.TabCVM.ActiveWindow));
			}
			ShutdownIfAllWindowsClosed();
		}

		public bool ShutdownIfAllWindowsClosed()
		{
			if (!_stateInfo.UserLoginLogoutOperation && !_stateInfo.AppExiting)
			{
				// Shutdown happens when Application.Current.Windows drops to exactly 1 window, or
				// 3 with a debugger attached, and never during a login/logout operation or exit.
				int expectedWindows = (Debugger.IsAttached ? 3 : 1);
				if (Application.Current.Windows.Count == expectedWindows)
				{
					_appLifecycleComponent.ShutdownApplication();
					return true;
				}
			}
			return false;
		}
	}
}
