/*
 * Manages one user's logged-in session in the WPF client: login opens and positions the prime
 * window, waits for sites, loads workspace and monitors and opens alert banners; logout tears all
 * of that down and reopens the login window. UserLoggedIn must come before UserLoggedOut, because
 * login registers the session-expired handler and starts exception listening, and logout undoes
 * both. Both set WindowManagerStateInfo.UserLoginLogoutOperation for their duration and clear it
 * when done, so the window-closed handling in WindowEventsComponent does not shut the application
 * down while windows close and reopen. LogOff and PromptToLogOff do not tear down directly; they
 * send a RequestUserLogoffMessage through the messenger.
 */
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Messages;
using Functional.Option;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PostLoginChecks;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewWindow;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.Connection;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
	public class UserSession : IUserSession
	{
		private readonly IConnectionManager _connectionManager;

		private readonly IApplicationLifecycle _appLifecycleComponet;

		/// <summary>
		/// Window-manager state object; WindowComponent and WindowEventsComponent also take one,
		/// and its login/logout and session-expired flags gate behaviour here.
		/// </summary>
		private readonly WindowManagerStateInfo _stateInfo;

		private readonly IWindowComponent _windowComponent;

		private readonly ICustomUiComponent _customUiComponent;

		private readonly IConfirmationDialogComponent _confirmationDialogComponent;

		private readonly IShutdownManager _shutdownManager;

		private readonly ILoginManager _loginManager;

		private readonly ISecurityManager _securityManager;

		/// <summary>
		/// Lazy, so the workspace and monitor managers are only resolved on first use of Value
		/// during login or logout.
		/// </summary>
		private readonly Lazy<IWorkspaceManager> _workspaceManager;

		private readonly Lazy<IMonitorManager> _monitorManager;

		private readonly IMessenger _messenger;

		private readonly IUserLoginService _userLoginService;

		private readonly IMemoryManager _memoryManager;

		private readonly Common.Threading.IDispatcher _dispatcher;

		private AlertsBannerWindow _acknowledgeableAlertsBannerWindow;

		private AlertsBannerWindow _dismissableAlertsBannerWindow;

		/// <summary>
		/// Set by UserLoggedIn and cleared to null by UserLoggedOut.
		/// </summary>
		private ISerSystem _system;

		private ISerUser _user;

		/// <summary>
		/// With CONNECTION_WAIT_DELAY, WaitForSystemConnections polls at most 4 times, about 4
		/// seconds in total.
		/// </summary>
		private const int MAX_CONNECTION_WAITS = 4;

		private static readonly TimeSpan CONNECTION_WAIT_DELAY = TimeSpan.FromSeconds(1.0);

		public UserSession(IConnectionManager connectionManager, IApplicationLifecycle appLifecycleComponet, WindowManagerStateInfo stateInfo, IWindowComponent windowComponent, ICustomUiComponent customUiComponent, IConfirmationDialogComponent confirmationDialogComponent, IShutdownManager shutdownManager, ILoginManager loginManager, ISecurityManager securityManager, Lazy<IWorkspaceManager> workspaceManager, Lazy<IMonitorManager> monitorManager, IMessenger messenger, IUserLoginService userLoginService, IMemoryManager memoryManager, Common.Threading.IDispatcher dispatcher)
		{
			_connectionManager = connectionManager;
			_appLifecycleComponet = appLifecycleComponet;
			_stateInfo = stateInfo;
			_windowComponent = windowComponent;
			_customUiComponent = customUiComponent;
			_confirmationDialogComponent = confirmationDialogComponent;
			_shutdownManager = shutdownManager;
			_loginManager = loginManager;
			_securityManager = securityManager;
			_workspaceManager = workspaceManager;
			_monitorManager = monitorManager;
			_messenger = messenger;
			_userLoginService = userLoginService;
			_memoryManager = memoryManager;
			_dispatcher = dispatcher;
		}

		public async Task UserLoggedIn(ISerSystem system, ISerUser user)
		{
			_system = system;
			_user = user;
			// Registered per login and unregistered at the start of UserLoggedOut, so expiry
			// messages are only handled while a session is active.
			_messenger.Register<SerenitySessionExpiredMessage>(this, SerenitySessionExpiredMessageReceived);
			_connectionManager.ListenForSerenityExceptions();
			_stateInfo.UserLoginLogoutOperation = true;
			// On success the flag is cleared by FinishLoginWhenSystemsConnected's finally; this
			// catch only clears it when a step before that throws.
			try
			{
				await _windowComponent.CloseOpenedWindows<LoginWindow>(true);
				// Window position comes from the saved login-window location, but the height comes
				// from the saved prime-window height.
				double left = Phoenix.UI.Properties.Settings.Default.LoginWindowLeft;
				double topOfWindow = Phoenix.UI.Properties.Settings.Default.LoginWindowTop;
				double height = Phoenix.UI.Properties.Settings.Default.PrimeWindowHeight;
				// Working area of the screen containing the saved login-window top-left point;
				// only its height is used for clamping.
				System.Drawing.Rectangle workingArea = Screen.FromPoint(new System.Drawing.Point((int)Phoenix.UI.Properties.Settings.Default.LoginWindowLeft, (int)Phoenix.UI.Properties.Settings.Default.LoginWindowTop)).WorkingArea;
				double screenHeight = workingArea.Height;
				double top = topOfWindow;
				// Example: screen 1000, height 1200 → height clamped to 1000 and top to 0. Screen
				// 1000, height 600, saved top 700 → newBottom 400, diff -300, top = 700 - 300 -
				// 200 = 200. Left is never adjusted.
				if (height > screenHeight)
				{
					height = screenHeight;
					top = 0.0;
				}
				else if (topOfWindow + height > screenHeight)
				{
					double newBottom = screenHeight - height;
					double initialTopToBottomDiff = screenHeight - (height + topOfWindow);
					top = topOfWindow + initialTopToBottomDiff - newBottom / 2.0;
				}
				// A local admin gets no prime window unless multiple sites are in use; in that
				// case FinishLoginWhenSystemsConnected shows the workstation configuration window
				// instead.
				if (!user.IsLocalAdmin || _loginManager.ConfigurationModel.UseMultipleSites)
				{
					_customUiComponent.NewPrimeWindow(new Point(left, top), height);
				}
				if (_loginManager.ConfigurationModel.UseMultipleSites)
				{
					await WaitForSystemConnections();
				}
				await FinishLoginWhenSystemsConnected(_system, _user);
			}
			catch (Exception)
			{
				_stateInfo.UserLoginLogoutOperation = false;
			}
		}

		private async Task FinishLoginWhenSystemsConnected(ISerSystem system, ISerUser user)
		{
			// InvokeAsync<Task> yields a Task<Task>: the first await waits for the delegate to be
			// dispatched, the second waits for the async delegate itself to finish.
			await await _dispatcher.InvokeAsync<Task>(async delegate
			{
				try
				{
					// Same condition as above, inverted: local admin on a single site configures
					// the workstation; everyone else gets the full session.
					if (user.IsLocalAdmin && !_loginManager.ConfigurationModel.UseMultipleSites)
					{
						ConfigureWorkstationWindowViewModel viewModel = ViewModelLocator.LocateViewModel<ConfigureWorkstationWindowViewModel>();
						viewModel.IsLocalAdmin = true;
						_customUiComponent.ShowConfigureWorkstationWindow(viewModel);
					}
					else
					{
						// Workspace is loaded before monitors, and both before the alert banners
						// are created.
						await _workspaceManager.Value.LoadAsync(user);
						await _monitorManager.Value.LoadAsync();
						string address = _loginManager.ConfigurationModel.CurrentSite.ServerAddress;
						if (!user.IsLocalAdmin)
						{
							// Fire-and-forget, so post-login checks run in the background and
							// login completion does not wait for them.
							Phoenix.Common.Extensions.TaskExtensions.RunAsync(Phoenix.Common.ViewModel.CommonViewModelLocator.Resolve<PostLoginChecksRunner>().Run(system, address));
						}
						// Shared display mode reloads the configuration and shows no alert
						// banners; it only copies the camera-name setting into user preferences.
						if (_stateInfo.IsSharedDisplayMode)
						{
							_loginManager.LoadConfiguration();
							_workspaceManager.Value.UserPreferences.ShowSourceNames = _loginManager.ConfigurationModel.SharedModeShowCameraName;
						}
						else
						{
							_acknowledgeableAlertsBannerWindow = _customUiComponent.NewAlertsBannerWindow(AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW);
							_dismissableAlertsBannerWindow = _customUiComponent.NewAlertsBannerWindow(AlertsViewMode.DISMISSABLE_BANNER_WINDOW);
						}
					}
				}
				catch (Exception exception)
				{
					Log.DebugException(exception);
				}
				finally
				{
					_stateInfo.UserLoginLogoutOperation = false;
				}
			});
		}

		/// <summary>
		/// async void messenger callback; the outer catch keeps exceptions from escaping it. The
		/// in-progress flag makes a burst of expiry messages act only once while one is being
		/// handled.
		/// </summary>
		private async void SerenitySessionExpiredMessageReceived(SerenitySessionExpiredMessage message)
		{
			try
			{
				// Shared display mode logs off straight away. The return inside try still runs the
				// finally that clears the flag.
				if (_loginManager.ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode)
				{
					if (!_stateInfo.SerenitySessionExpiredOperationInProgress)
					{
						_stateInfo.SerenitySessionExpiredOperationInProgress = true;
						try
						{
							await LogOff();
							return;
						}
						catch (Exception exception)
						{
							Log.DebugException(exception);
							return;
						}
						finally
						{
							_stateInfo.SerenitySessionExpiredOperationInProgress = false;
						}
					}
				}
				else
				{
					// Other modes handle expiry on the dispatcher: on a single site, owned windows
					// other than the prime window and dockable windows are closed, then the
					// session error dialog is shown.
					_dispatcher.Dispatch(delegate
					{
						if (_stateInfo.SerenitySessionExpiredOperationInProgress)
						{
							Log.Info("SerenitySessionExpiredMessage ignored because operation is already in progress.");
						}
						else
						{
							_stateInfo.SerenitySessionExpiredOperationInProgress = true;
							try
							{
								if (!_loginManager.ConfigurationModel.UseMultipleSites)
								{
									Log.Debug("Session expired, logging out the user.");
									if (System.Windows.Application.Current?.MainWindow?.OwnedWindows != null)
									{
										// Prime windows and ICanDockPrime windows are skipped so
										// the main layout stays open behind the error dialog.
										foreach (Window ownedWindow in System.Windows.Application.Current.MainWindow.OwnedWindows)
										{
											if (ownedWindow is PrimeWindow || ownedWindow is ICanDockPrime)
											{
												continue;
											}
											Log.Debug("Closing " + ownedWindow.Title);
											ownedWindow.Close();
										}
									}
								}
								_customUiComponent.ShowUserSessionErrorDialog(message);
							}
							catch (Exception exception2)
							{
								Log.DebugException(exception2);
							}
							finally
							{
								_stateInfo.SerenitySessionExpiredOperationInProgress = false;
							}
						}
					});
				}
			}
			catch (Exception exception3)
			{
				Log.DebugException(exception3);
			}
		}

		public async Task UserLoggedOut()
		{
			// Unregistering first keeps an expiry message from starting a second logoff while
			// teardown is under way.
			_messenger.Unregister<SerenitySessionExpiredMessage>(this);
			_connectionManager.StopListeningForSerenityExceptions();
			// Keeps ShutdownIfAllWindowsClosed from exiting the application while every window is
			// being closed.
			_stateInfo.UserLoginLogoutOperation = true;
			await _monitorManager.Value.UnloadAsync();
			try
			{
				IList<TabWindow> openedWindows = _windowComponent.GetOpenedWindows<TabWindow>();
				// Shared-display tab containers are marked as closable before the close requests
				// below, which close every TabWindow.
				foreach (TabWindow item in openedWindows)
				{
					SharedDisplayTabContainerViewModel sharedDisplayContainer = item.ViewModel.TabCVM as SharedDisplayTabContainerViewModel;
					if (sharedDisplayContainer != null)
					{
						sharedDisplayContainer.ShouldSharedDisplayTabClose = true;
					}
				}
				// All session window types are closed concurrently with cleanup. Each
				// CloseOpenedWindows call awaits the shutdown manager's answer for its own window
				// type.
				await Task.WhenAll(_windowComponent.CloseOpenedWindows<TabWindow>(true), _windowComponent.CloseOpenedWindows<PrimeWindow>(true), _windowComponent.CloseOpenedWindows<UserPreferencesWindow>(true), _windowComponent.CloseOpenedWindows<ExportArchiveWindow>(true), _windowComponent.CloseOpenedWindows<SavedViewLauncherWindow>(true), _windowComponent.CloseOpenedWindows<SavedViewsWindow>(true), _windowComponent.CloseOpenedWindows<AlertsBannerWindow>(true), _windowComponent.CloseOpenedWindows<LoginWindow>(true), _windowComponent.CloseOpenedWindows<ConnectionLostDialog>(true), _windowComponent.CloseOpenedWindows<EnhancedSystemsListWindow>(true));
				_acknowledgeableAlertsBannerWindow = null;
				_dismissableAlertsBannerWindow = null;
				if (_stateInfo.PrimeView != null)
				{
					_stateInfo.PrimeView = null;
				}
				// The logout request, application startup and memory cleanup run concurrently and
				// are awaited together. The security manager's user, system and repository data
				// are cleared synchronously in between.
				List<Task> tasksToAwait = new List<Task>();
				_loginManager.UserLoggedOut();
				tasksToAwait.Add(_userLoginService.AttemptLogout(null));
				_securityManager.SerUser = null;
				_securityManager.SerSystem = null;
				_securityManager.Repository.ClearData();
				_user = null;
				_system = null;
				_connectionManager.ClearSystemConnectionStatuses();
				tasksToAwait.Add(_appLifecycleComponet.Startup());
				tasksToAwait.Add(_memoryManager.CleanupAsync());
				await Task.WhenAll(tasksToAwait);
			}
			catch (Exception exception)
			{
				Log.DebugException(exception);
			}
			finally
			{
				// Runs even after a logged exception, so the user always ends up back at a login
				// window and the login/logout flag is released.
				_customUiComponent.NewLoginWindow();
				_stateInfo.UserLoginLogoutOperation = false;
			}
		}

		public void PromptToLogOff()
		{
			string content = PhoenixStrings.LogOutPromptLabel;
			// Item1 false means something is still pending; Item2 holds the text that is then put
			// above the standard prompt, separated by a blank line.
			Tuple<bool, string> isReadyToLogOff = _appLifecycleComponet.IsReadyToLogOffOrExitApplication();
			if (!isReadyToLogOff.Item1)
			{
				content = isReadyToLogOff.Item2 + Environment.NewLine + Environment.NewLine + content;
			}
			// Cancel does nothing; the Log Off button runs LogOff through an async RelayCommand.
			ConfirmationDialogViewModel viewModel = new ConfirmationDialogViewModel(PhoenixStrings.LogOff, content, new DialogButtonCancel(PhoenixStrings.CancelButton, null, null), new DialogButtonDefault(PhoenixStrings.LogOff, new RelayCommand(async delegate
			{
				await LogOff();
			}), null));
			_confirmationDialogComponent.ShowConfirmationDialog(viewModel);
		}

		/// <summary>
		/// Stops exports first, then either saves the workspace now or defers the save; the logoff
		/// itself is requested through the messenger with forceLogoff set.
		/// </summary>
		public async Task LogOff()
		{
			bool requestSaveWorkspace = false;
			_appLifecycleComponet.CancelAllDownloadingExports();
			_appLifecycleComponet.ShutDownExportPlayer();
			// The workspace is saved here only when the shutdown manager has no pending tasks.
			// Otherwise RequestSaveWorkspace asks the message's receiver to save it.
			if (_shutdownManager.PendingTasksCount == 0)
			{
				await _workspaceManager.Value.SaveCurrentWorkspaceAsync();
			}
			else
			{
				requestSaveWorkspace = true;
			}
			_messenger.Send(new RequestUserLogoffMessage(forceLogoff: true)
			{
				RequestSaveWorkspace = requestSaveWorkspace
			});
		}

		public void PromptToExitApplication(Window ownerWindow)
		{
			_appLifecycleComponet.PromptToExitApplication(ownerWindow);
		}

		/// <summary>
		/// Polls the connected-site count until it equals the number of sites marked to connect
		/// automatically. Example: 3 such sites and only 2 connected after all 4 checks gives
		/// "Expected=3, Actual=2". It never throws for the shortfall; login continues either way.
		/// </summary>
		private async Task WaitForSystemConnections()
		{
			int connectedSystemsCount = 0;
			int systemsToConnectCount = (from s in _loginManager.ConfigurationModel.Sites
				where s.ConnectAutomatically
				select s).Count();
			for (int attempt = 0; attempt < MAX_CONNECTION_WAITS; attempt++)
			{
				connectedSystemsCount = _securityManager.Repository.ConnectionStore.GetConnectedSites().Count();
				// Exact equality only; with zero auto-connect sites and zero connected it returns
				// on the first check.
				if (connectedSystemsCount == systemsToConnectCount)
				{
					Log.Info("Connected to the expected number of systems");
					return;
				}
				// Also delays after the last failed check before logging, so the full wait is 4
				// delays.
				await Task.Delay(CONNECTION_WAIT_DELAY);
			}
			Log.Info($"Did not connect to the expected number of systems. Expected={systemsToConnectCount}, Actual={connectedSystemsCount}");
		}
	}
}
