/*
 * Routes close requests for cells, tabs, tab containers, tab windows and the whole application
 * through a plugin check. Objects with no plugins close at once because their close action is
 * called with true. Objects with plugins become ShutdownTask entries, which are queued for one
 * background loop. That loop takes one task at a time, sends close to its plugins and awaits the
 * task's result before taking the next one. A login message starts the loop. Logoff and Dispose
 * cancel it and drain whatever is still queued.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
	public class ShutdownManager : IShutdownManager, IDisposable
	{
		private readonly IWorkstationDataRepository _workstationDataRepository;
		private readonly IPluginFinder _pluginFinder;
		/// <summary>
		/// Lazy, so the global window manager is only built when a logoff or exit first needs it.
		/// </summary>
		private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
		private readonly ISecurityManager _securityManager;
		private readonly IDispatcher _dispatcher;
		private readonly ISchedulerFactory _schedulerFactory;
		private readonly IModalDialogService _modalDialogService;
		/// <summary>
		/// Filled on first use through the WorkspaceManager property rather than by the
		/// constructor.
		/// </summary>
		private IWorkspaceManager _workspaceManager;

		/// <summary>
		/// Holds each task from the moment it is queued until TaskLoop's finally, or a logoff that
		/// clears the queue, removes it. A second request for the same task while it is queued or
		/// running is turned away.
		/// </summary>
		private readonly ConcurrentDictionary<ShutdownTask, bool> _queuedTasks;
		private readonly SwappableQueue<ShutdownTask> _swappableQueue;
		/// <summary>
		/// AddTask bodies run on this exclusive scheduler one at a time, so the completed-adding
		/// check, the duplicate check and the enqueue of one request never interleave with another
		/// request's.
		/// </summary>
		private readonly TaskScheduler _addTaskScheduler;

		/// <summary>
		/// Each entry is a StrongBox around a task. TaskLoop consumes the entries, while logoff and
		/// Dispose drain them.
		/// </summary>
		protected readonly BlockingSwappableCollection<ShutdownTask> _pendingTasks;

		/// <summary>
		/// Replaced at each login, because a cancelled source cannot be reset and a loop started
		/// with it would stop at once.
		/// </summary>
		private CancellationTokenSource _taskLoopCancellationSource;

		public ShutdownManager(
			IWorkstationDataRepository workstationDataRepository,
			IPluginFinder pluginFinder,
			Lazy<IGlobalWindowManager> globalWindowManagerProvider,
			ISecurityManager securityManager,
			IDispatcher dispatcher,
			ISchedulerFactory schedulerFactory,
			IModalDialogService modalDialogService)
		{
			_workstationDataRepository = workstationDataRepository;
			_pluginFinder = pluginFinder;
			_queuedTasks = new ConcurrentDictionary<ShutdownTask, bool>();
			_swappableQueue = new SwappableQueue<ShutdownTask>();
			_pendingTasks = new BlockingSwappableCollection<ShutdownTask>(_swappableQueue);
			// Only the exclusive half of the scheduler pair is kept.
			_addTaskScheduler = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
			_taskLoopCancellationSource = new CancellationTokenSource();

			_globalWindowManagerProvider = globalWindowManagerProvider;
			_securityManager = securityManager;
			_dispatcher = dispatcher;
			_schedulerFactory = schedulerFactory;
			_modalDialogService = modalDialogService;

			// Dispose unregisters these handlers, so after it no login starts the loop again.
			Messenger.Default.Register<UserLoginMessage>(this, UserLoginMessageReceived);
			Messenger.Default.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);
			Messenger.Default.Register<RequestUserLogoffMessage>(this, async (msg) =>
			{
				await RequestLogoffApplication(msg.RequestSaveWorkspace);
			});
		}

		private IWorkspaceManager WorkspaceManager
		{
			get
			{
				if (_workspaceManager == null)
				{
					_workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>();
				}
				return _workspaceManager;
			}
		}

		public int PendingTasksCount
		{
			get
			{
				if (_pendingTasks == null)
				{
					return 0;
				}
				return _pendingTasks.Count();
			}
		}

		public Task RequestClose(CellViewModelBase shutdownObject)
		{
			Log.Debug("Request Close Cell.");
			// On a refused close nothing is sent, so the cell stays open.
			return RequestClose<CellViewModelBase>(shutdownObject, success =>
			{
				if (success)
				{
					Log.Debug("Closing cell.");
					Messenger.Default.Send(new CellCloseMessage(shutdownObject, true));
				}
			});
		}

		/// <summary>
		/// After a successful close, the runtime type of swapObject chooses what loads into the
		/// cell. A null swapObject or a refused close loads nothing. Load errors are logged, not
		/// thrown. Because this async lambda is passed as an Action&lt;bool&gt;, whoever runs the
		/// close action returns at its first await and does not wait for the load.
		/// </summary>
		public async Task RequestClose<U>(CellViewModelBase shutdownObject, U swapObject)
		{
			Log.Debug("Request Close Cell with swap.");
			await RequestClose<CellViewModelBase, U>(shutdownObject, async success =>
			{
				if (!success || swapObject == null)
				{
					return;
				}

				try
				{
					if (swapObject is IPluginStartInfo plugin)
					{
						Log.Debug("Swapping existing cell for Plugin Cell.");
						Messenger.Default.Send(new LoadPluginMessage(plugin, shutdownObject));
					}
					else if (swapObject is IDataSourceStartInfo dataSource)
					{
						Log.Debug("Swapping existing cell for DataSource");
						var serDataSource =
							await _securityManager.Repository.DataSources
								.GetDataSourceAsync(dataSource.ID);
						// A live play parameter gives a null timestamp. Otherwise the anchor is
						// converted to UTC and the video opens at that time.
						var playParameterTime = dataSource.PlayParameter.IsLive() ?
							(DateTime?)null :
							dataSource.PlayParameter.Anchor.ToDateTimeUtc();

						var loadVideoParameter =
							new LoadVideoParameter(serDataSource, shutdownObject, timestamp: playParameterTime);
						await shutdownObject.ParentTabViewModel.LoadVideo(loadVideoParameter);
					}
					else if (swapObject is BookmarkModel bookmark)
					{
						Log.Debug("Swapping existing cell for bookmarked Video Cell.");
						var loadVideoParameter = new LoadVideoParameter(
							await bookmark.SerBookmark.GetDataSourceAsync(),
							shutdownObject,
							timestamp: bookmark.Time);
						await shutdownObject.ParentTabViewModel.LoadVideo(loadVideoParameter);
					}
					else if (swapObject is Serenity.Interfaces.ISerDataSource serDataSource)
					{
						Log.Debug("Swapping existing cell for Video Cell.");
						var loadVideoParameter = new LoadVideoParameter(serDataSource, shutdownObject);
						await shutdownObject.ParentTabViewModel.LoadVideo(loadVideoParameter);
					}
					else if (swapObject is Maps.Models.MapDrawingModel mapSave)
					{
						Log.Debug("Swapping existing cell for map cell");
						await shutdownObject.ParentTabViewModel.LoadMap(shutdownObject, new MapStartInfo(mapSave.ID));
					}
				}
				catch (Exception ex)
				{
					Log.Error("Request Close Cell with swap exception", ex);
				}
			}, swapObject, true);
		}

		public Task RequestClose(CellViewModelBase shutdownObject, string dataSourceId, DateTime? time)
		{
			Log.Debug("Request Close Cell with swap at time");
			// The data source is looked up by id only after the close succeeds, and it loads at
			// the given time, or with no timestamp when time is null.
			return RequestClose<CellViewModelBase>(shutdownObject, async success =>
			{
				if (!success)
				{
					return;
				}

				try
				{
					var serDataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(dataSourceId);
					var loadVideoParameter = new LoadVideoParameter(serDataSource, shutdownObject, timestamp: time);
					await shutdownObject.ParentTabViewModel.LoadVideo(loadVideoParameter);
				}
				catch (Exception ex)
				{
					Log.Error("Request Close Cell with swap at time exception", ex);
				}
			}, true);
		}

		public Task RequestClose(TabViewModelBase shutdownObject)
		{
			Log.Debug("Request Close TabView.");
			return RequestClose<TabViewModelBase>(shutdownObject, success =>
			{
				if (success)
				{
					Log.Debug("Closing Tab.");
					Messenger.Default.Send(new CloseTabMessage(shutdownObject));
				}
			});
		}

		public Task RequestClose(TabContainerViewModel shutdownObject)
		{
			Log.Debug("Request Close TabContainer.");
			return RequestClose<TabContainerViewModel>(shutdownObject, success =>
			{
				if (success)
				{
					Log.Debug("Closing Tab Window.");
					shutdownObject.CloseTabWindow();
				}
			});
		}

		public Task RequestClose(TabWindowViewModel shutdownObject)
		{
			Log.Debug("Request Close TabWindow.");
			return RequestClose<TabWindowViewModel>(shutdownObject, success =>
			{
				if (success)
				{
					TabWindowViewModel tabWindowViewModel = shutdownObject;

					Log.Debug("Close Tab Window ViewModel.");

					// Exceptions from CloseAction are logged at debug level, so they do not fault
					// the close request.
					try
					{
						tabWindowViewModel.CloseAction();
					}
					catch (Exception ex)
					{
						Log.DebugException(ex);
					}
				}
			});
		}

		public Task RequestClose<T>(T shutdownObject, Action<bool> closeAction, bool cancelClose = false)
		{
			// Passes a null swap object typed as object.
			return RequestClose<T, object>(shutdownObject, closeAction, null, cancelClose);
		}

		/// <summary>
		/// Errors from the plugin check or from queuing are logged as warnings, so the returned
		/// task never faults. When no plugins exist, closeAction runs synchronously on the caller's
		/// thread before this returns.
		/// </summary>
		public async Task RequestClose<T, U>(T shutdownObject, Action<bool> closeAction, U swappedObject, bool cancelClose = false)
		{
			try
			{
				// Find Out if we should send the Shutdown Message
				if (await _pluginFinder.AnyPlugins(shutdownObject))
				{
					Log.Debug("Plugins exist. Adding Task.");
					var task = new ShutdownTask(_dispatcher, _schedulerFactory, _modalDialogService)
					{
						ObjectToShutdown = shutdownObject,
						ShutdownAction = closeAction,
						SwapObject = swappedObject,
						CancelClose = cancelClose
					};
					// Completes when the queued task's own Task completes. When AddTask turns the
					// request away, it completes at once.
					await AddTask(task);
				}
				else
				{
					Log.Debug("No Plugins Exist. Executing Shutdown Action.");
					closeAction(true);
				}
			}
			catch (Exception ex)
			{
				Log.WarnException(ex);
			}
		}

		public void StartTaskLoop()
		{
			// If the token is already cancelled, Task.Run does not start the loop.
			Task.Run(() => TaskLoop(), _taskLoopCancellationSource.Token);
		}

		private async Task TaskLoop()
		{
			// Because each task's Task is awaited inside the body, at most one task runs at a
			// time. Cancelling the token ends the enumeration.
			foreach (StrongBox<ShutdownTask> taskBox in _pendingTasks.GetConsumingEnumerable(_taskLoopCancellationSource.Token))
			{
				var resultTimer = Stopwatch.StartNew();

				try
				{
					ShutdownTask currentTask = taskBox.Value;
					Log.Debug("Extracting plugins");
					IList<ICanShutdown> plugins = await _pluginFinder.ExtractPlugins(currentTask.ObjectToShutdown);

					if (plugins.Count > 0)
					{
						// The warning fires whenever at least one extracted plugin reports
						// PhxShutdownStatus.None. Processing continues either way.
						if (plugins.Count(x => x.ShutdownStatus != PhxShutdownStatus.None) != plugins.Count)
						{
							Log.Warn("A subset of plugins have been shutdown or are already shutting down.");
						}

						// Plugins is assigned before Init and SendCloseToPlugins are called.
						currentTask.Plugins = plugins;
						currentTask.Init();

						Log.Debug("Sending Shutdown task to plugins.");
						await currentTask.SendCloseToPlugins(); // Issue a shutdown to the plugins
						await taskBox.Value.Task;               // Wait for the plugins to finish shutting down
					}
					else
					{
						// Plugins can be gone between the AnyPlugins check and extraction. In that
						// case the object closes as if it never had any, and its task ends.
						await currentTask.ExecuteShutdownAction(true);
					}
				}
				catch (Exception ex)
				{
					Log.DebugException(ex);
				}
				finally
				{
					// The finally runs after success and after exceptions, so the task always
					// leaves the duplicate set and a later request for the same object can be
					// queued. The warning appears when the entry is already gone, for example
					// after a logoff has cleared the queue.
					if (!_queuedTasks.TryRemove(taskBox.Value, out _))
					{
						Log.Warn("Task not successfully removed.");
					}

					// Nulling the box drops its reference to the finished task.
					taskBox.Value = null;
				}

				resultTimer.Stop();
				Log.DebugFormat("Task completed in {0}", resultTimer.Elapsed.ToString());
			}
		}

		private Task AddTask(ShutdownTask task)
		{
			// Unwrap makes the returned task follow the inner one: the task's own Task when it is
			// accepted, or a completed false otherwise.
			return Task.Factory.StartNew(() =>
			{
				try
				{
					// After CompleteAdding (see Dispose), new requests are refused with false
					// instead of being queued.
					if (_pendingTasks.IsAddingCompleted)
					{
						return Task.FromResult(false);
					}
				}
				catch (Exception)
				{
					Task.FromResult(false);
				}

				try
				{
					// Duplicates are judged by ShutdownTask's own equality. Only the request that
					// wins TryAdd is enqueued.
					if (_queuedTasks.TryAdd(task, true))
					{
						_pendingTasks.Add(new StrongBox<ShutdownTask>(task), _taskLoopCancellationSource.Token);
						return task.Task;
					}
					else
					{
						Log.Debug("Shutdown Task is already either processing or queued for processing.");
						return Task.FromResult(false);
					}
				}
				catch (InvalidOperationException)
				{
					return Task.FromResult(false);
				}
			}, CancellationToken.None, TaskCreationOptions.DenyChildAttach, _addTaskScheduler).Unwrap();
		}

		/// <summary>
		/// Called before the close request, so the logoff time is stored even if plugins later
		/// refuse the close.
		/// </summary>
		private void SaveLogoutTime()
		{
			_workstationDataRepository.WorkstationData.LastLogoff = DateTime.UtcNow;
			_workstationDataRepository.Save();
		}

		private void UserLoginMessageReceived(UserLoginMessage msg)
		{
			// Create a new token since we *know* we're no longer canceled
			_taskLoopCancellationSource = new CancellationTokenSource();
			StartTaskLoop();
		}

		private async void UserLogoffMessageReceived(UserLogoffMessage msg)
		{
			// Cancel the Task loop and Clear Pending Plugins. Each cleared task leaves the duplicate
			// set and ends as a refused close, so its caller stops waiting.
			_taskLoopCancellationSource.Cancel();
			// The token is cancelled first, so the loop takes no more entries while this drains
			// them. The workspace is saved only after every queued task has been ended.
			while (_pendingTasks.Count > 0)
			{
				if (_pendingTasks.TryTake(out var taskBox))
				{
					_queuedTasks.TryRemove(taskBox.Value, out _);
					taskBox.Value.ExecuteShutdownAction(false);
				}
			}

			if (msg.RequestSaveWorkspace)
			{
				await WorkspaceManager.SaveCurrentWorkspaceAsync();
			}
		}

		/// <summary>
		/// The time is saved first. ShutdownOptions.Shutdown is the object checked for plugins. On
		/// success the workspace is saved if asked, and then ShutdownApplication runs through the
		/// dispatcher. On refusal the application keeps running.
		/// </summary>
		public async void RequestExitApplication(bool saveWorkspace = false)
		{
			Log.Debug("Exit Application message received.");
			SaveLogoutTime();
			await RequestClose(ShutdownOptions.Shutdown, async success =>
			{
				if (success)
				{
					// Now we really kill everything
					if (saveWorkspace)
					{
						await WorkspaceManager.SaveCurrentWorkspaceAsync();
					}

					Log.Debug("Sending Shutdown message.");
					await _dispatcher.InvokeAsync(() =>
					{
						_globalWindowManagerProvider.Value.ShutdownApplication();
					});
				}
			});
		}

		public Task RequestLogoffApplication(bool saveWorkspace = false)
		{
			// The shared-display timer is disabled before the close request, whatever its outcome.
			if (_globalWindowManagerProvider.Value.IsSharedDisplayMode)
			{
				WorkspaceManager.DisableSharedDisplayTimer();
			}

			Log.Debug("Request Logout message received.");
			SaveLogoutTime();
			// UserLoggedOut receives saveWorkspace only once the plugins accept the logout.
			return RequestClose(ShutdownOptions.Logout, success =>
			{
				if (success)
				{
					_globalWindowManagerProvider.Value.UserLoggedOut(saveWorkspace);
				}
			});
		}

		/// <summary>
		/// Unregistering first stops a later login from restarting the loop. CompleteAdding makes
		/// AddTask refuse new requests. Unlike logoff, this drain discards entries without calling
		/// ExecuteShutdownAction.
		/// </summary>
		public void Dispose()
		{
			Messenger.Default.Unregister(this);
			_taskLoopCancellationSource.Cancel();

			_pendingTasks.CompleteAdding();
			while (_pendingTasks.Count > 0)
			{
				_pendingTasks.TryTake(out _);
			}
		}
	}
}
