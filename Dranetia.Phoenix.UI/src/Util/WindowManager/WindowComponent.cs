/*
 * Window helpers over WindowManagerStateInfo.Windows, which maps each tracked window to an integer
 * used for ordering. CloseOpenedWindows snapshots the tracked windows of a type, asks the shutdown
 * manager for permission, and only then unlocks and closes them, optionally clearing their data
 * contexts and children. Other methods find, order, position or measure windows, activate the
 * modal high-visibility dialog, and find the tab window that holds a given tab view model.
 */
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
	public class WindowComponent : IWindowComponent
	{
		private readonly IShutdownManager _shutdownManager;

		private readonly WindowManagerStateInfo _stateInfo;

		public WindowComponent(IShutdownManager shutdownManager, WindowManagerStateInfo stateInfo)
		{
			_shutdownManager = shutdownManager;
			_stateInfo = stateInfo;
		}

		/// <summary>
		/// Highest dictionary value first.
		/// </summary>
		public IEnumerable<Window> GetSortedWindows()
		{
			return from p in _stateInfo.Windows
				orderby p.Value descending
				select p.Key;
		}

		public IList<TWindow> GetOpenedWindows<TWindow>() where TWindow : Window
		{
			// Returns a new list, so callers can close windows while iterating without changing
			// the dictionary enumeration.
			return _stateInfo.Windows.Keys.OfType<TWindow>().ToList();
		}

		public void ActivateTopMostWindows()
		{
			// Activates only the first modal HighVisibilityDialog, if any; it does nothing when
			// none is open.
			HighVisibilityDialog highVisibilityDialog = Application.Current.Windows.OfType<HighVisibilityDialog>().FirstOrDefault((HighVisibilityDialog w) => w.IsModal);
			highVisibilityDialog?.Activate();
		}

		public void MoveAndResizeWindow(Window window, WindowContext windowContext, bool minimizeIfOffScreen = false)
		{
			new MoveWindowHelper(window, minimizeIfOffScreen).MoveAndResizeWindow(windowContext.Left, windowContext.Top, windowContext.Width, windowContext.Height);
		}

		public async Task CloseOpenedWindows<TWindow>(bool performCleanup) where TWindow : Window
		{
			// Completed from the shutdown manager's callback, so the returned task finishes only
			// once that callback has run, whatever RequestClose's own task does.
			System.Threading.Tasks.TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();
			IList<TWindow> windows = GetOpenedWindows<TWindow>();
			await _shutdownManager.RequestClose(windows, delegate(bool Success)
			{
				// Each window type has a flag that marks the close as system-driven. Without it
				// the window's own close handling sees an ordinary user close.
				if (Success)
				{
					windows.ForEach(delegate(TWindow window)
					{
						if (window is Phoenix.Common.Components.ThemedWindow)
						{
							(window as Phoenix.Common.Components.ThemedWindow).IsSystemControlledClose = true;
						}
						if (window is AlertsBannerWindow)
						{
							(window as AlertsBannerWindow).AllowClose = true;
						}
						if (window is TabWindow)
						{
							(window as TabWindow).CloseReason = TabWindowCloseReason.OTHER;
						}
						if (window is PrimeWindow)
						{
							(window as PrimeWindow).AllowClose = true;
						}
						try
						{
							// A window already in the middle of closing throws
							// InvalidOperationException; it is logged and cleanup still goes
							// ahead.
							window.Close();
						}
						catch (InvalidOperationException)
						{
							Log.Warn("Window was already closing.");
						}
						// Both the window and its data context are cleaned when they implement
						// ICleanup, then the context is detached to drop references.
						if (performCleanup)
						{
							if (window is ICleanup)
							{
								(window as ICleanup).Cleanup();
							}
							if (window.DataContext is ICleanup)
							{
								(window.DataContext as ICleanup).Cleanup();
							}
							window.DataContext = null;
							window.CleanupChildren();
						}
					});
					task.TrySetResult(result: true);
				}
				else
				{
					task.TrySetResult(result: false);
				}
			}, cancelClose: false);
			await task.Task;
		}

		/// <summary>
		/// Reads the non-public _actualLeft/_actualTop fields of WPF's Window through reflection
		/// and pairs them with ActualWidth and ActualHeight.
		/// </summary>
		public RectangleF GetWindowRect(Window window)
		{
			System.Reflection.FieldInfo actualLeftField = typeof(Window).GetField("_actualLeft", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			System.Reflection.FieldInfo actualTopField = typeof(Window).GetField("_actualTop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			double left = (double)actualLeftField.GetValue(window);
			double top = (double)actualTopField.GetValue(window);
			return new RectangleF((float)left, (float)top, (float)window.ActualWidth, (float)window.ActualHeight);
		}

		public ScreenWrapper GetCursorScreen()
		{
			return new ScreenWrapper(System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position));
		}

		public IEnumerable<TWindow> GetSortedWindows<TWindow>()
		{
			return GetSortedWindows().OfType<TWindow>();
		}

		/// <summary>
		/// Returns the first TabWindow whose container's tab list holds the view model. Any null
		/// link in the DataContext chain counts as not found, and the result is null when no window
		/// matches.
		/// </summary>
		public Window GetParentWindowOrNull(TabViewModelBase tabViewModel)
		{
			Window foundWindow = null;
			foreach (Window openedWindow in GetOpenedWindows<TabWindow>())
			{
				if (openedWindow is TabWindow && (((openedWindow as TabWindow).DataContext as TabWindowViewModel)?.TabCVM?.TabViewModels?.Contains(tabViewModel)).GetValueOrDefault())
				{
					foundWindow = openedWindow;
					break;
				}
			}
			return foundWindow;
		}
	}
}
