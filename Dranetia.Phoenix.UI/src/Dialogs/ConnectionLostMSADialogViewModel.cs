using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Util.Connection;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Dialogs
{
	/// <summary>
	/// View model for the ConnectionLostMSADialog
	/// </summary>
	public class ConnectionLostMSADialogViewModel : SeViewModelBase
	{
		private readonly IConnectionManager _connectionManager;
		private readonly IMessenger _messenger;
		private readonly IDispatcher _dispatcher;
		private readonly System.Threading.Timer _checkConnectionTimer;
		private readonly ObservableCollection<SystemModel> _systemModels;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionLostMSADialogViewModel"/> class.
		/// </summary>
		/// <param name="connectionManager">The connection manager.</param>
		/// <param name="messenger">The messenger.</param>
		/// <param name="dispatcher">The dispatcher.</param>
		public ConnectionLostMSADialogViewModel(IConnectionManager connectionManager, IMessenger messenger, IDispatcher dispatcher)
		{
			_connectionManager = connectionManager;
			_messenger = messenger;
			_dispatcher = dispatcher;

			// Create a wrapping collection view so that we can dispatch changes to
			// failed systems to the UI thread without making the change to the failed
			// system collection.
			_systemModels = new ObservableCollection<SystemModel>();
			// A separate copy of KnownSystems, refreshed only on the UI thread, backs the view.
			_systemModels.AddRange(connectionManager.KnownSystems);
			SystemsView = CollectionViewSource.GetDefaultView(_systemModels);
			if (SystemsView != null)
			{
				SystemsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
				// The filter asks the connection manager on every refresh, so the view only
				// changes when it is refreshed or the copy is reset.
				SystemsView.Filter += ShowOnlyFailedSystems;
			}

			CopyInfoToClipboardCommand = new RelayCommand(ExecuteCopyInfoToClipboardCommand);
			DisconnectFromSystemsCommand = new AsyncDelegateCommand<ICloseable>(ExecuteDisconnectFromSystemsCommand);
			RetryInOneMinCommand = new RelayCommand<ICloseable>(ExecuteRetryInOneMinCommand);
			_messenger.Register<ConnectionLostMessage>(this, OnConnectionLost);

			// Created disabled (-1 = infinite); only the retry command arms it.
			_checkConnectionTimer = new System.Threading.Timer(CheckConnection, null, -1, -1);
		}

		/// <summary>
		/// Gets the systems view.
		/// </summary>
		public ICollectionView SystemsView { get; }

		/// <summary>
		/// Gets the copy information to clipboard command.
		/// </summary>
		public RelayCommand CopyInfoToClipboardCommand { get; }

		/// <summary>
		/// Gets the disconnect from systems command.
		/// </summary>
		public AsyncDelegateCommand<ICloseable> DisconnectFromSystemsCommand { get; }

		/// <summary>
		/// Gets the retry in one minute command.
		/// </summary>
		public RelayCommand<ICloseable> RetryInOneMinCommand { get; }

		/// <summary>
		/// Copy the failed systems to the clipboard
		/// </summary>
		private void ExecuteCopyInfoToClipboardCommand()
		{
			try
			{
				StringBuilder builder = new StringBuilder();
				// Copies FailedSystems directly, not the filtered view, so the text can differ
				// from the list shown.
				foreach (SystemModel system in _connectionManager.FailedSystems)
				{
					builder.AppendLine($"{system.Name}, {system.Address}");
				}

				// Clipboard access can throw when another process holds it; failures are only
				// logged.
				Clipboard.SetDataObject(builder.ToString());
			}
			catch (Exception e)
			{
				Log.DebugException(e);
			}
		}

		/// <summary>
		/// Stop trying to connect and close the dialog
		/// </summary>
		/// <param name="closeable">The closeable.</param>
		/// <returns>A Task.</returns>
		private async Task ExecuteDisconnectFromSystemsCommand(ICloseable closeable)
		{
			await _connectionManager.FailedSystems.ForEachAsync(_connectionManager.Disconnect);

			try
			{
				// The timer may already be disposed by Cleanup, hence the catch.
				_checkConnectionTimer.Change(-1, -1);
			}
			catch(Exception e)
			{
				Log.DebugException(e);
			}

			closeable?.Close();
			Cleanup();
		}

		/// <summary>
		/// Close the dialog and try connecting again in 1 minute
		/// </summary>
		/// <param name="closeable">The closeable.</param>
		private void ExecuteRetryInOneMinCommand(ICloseable closeable)
		{
			try
			{
				// A single shot after one minute; the infinite period prevents repeats.
				_checkConnectionTimer.Change(TimeSpan.FromMinutes(1), Timeout.InfiniteTimeSpan);
			}
			catch(Exception e)
			{
				Log.DebugException(e);
			}

			closeable?.Close();
		}

		/// <summary>
		/// Handles a lost connection message.
		/// </summary>
		/// <param name="message">The message.</param>
		private void OnConnectionLost(ConnectionLostMessage message)
		{
			// Port -1 in the message matches any port at the address; otherwise the address and
			// port must both match. system may be null.
			var system =
				_connectionManager.KnownSystems.FirstOrDefault(
					s => s.Address.Equals(message.IpAddress) && message.Port == -1 ||
						 s.Address.Equals(message.IpAddress) && s.Port == message.Port);

			_dispatcher.InvokeAsync(() =>
				{
					// Update the observable collection on the UI thread
					_systemModels.Clear();
					_systemModels.AddRange(_connectionManager.KnownSystems);

					if (SystemsView?.SourceCollection != null)
					{
						var sys = SystemsView.SourceCollection.FirstOrDefault((SystemModel s) => s.MatchesSite(system));
						if (sys == null)
						{
							// This sys is no longer on the list (maybe has connected)
							SystemsView.Refresh();
						}
					}
				});
		}

		/// <summary>
		/// Filter to only show failed systems
		/// </summary>
		/// <param name="system">The SystemModel object</param>
		/// <returns>If to show the system</returns>
		private bool ShowOnlyFailedSystems(object system)
		{
			var systemModel = system as SystemModel;
			if (systemModel == null)
			{
				return false;
			}

			// Only show systems that are failed
			return _connectionManager.FailedSystems.Any(s => s.MatchesSite(systemModel));
		}

		/// <summary>
		/// Check the connection by calling reconnect to all failed systems.
		/// </summary>
		/// <param name="state">The state is not used</param>
		private async void CheckConnection(object state)
		{
			// Reconnects run concurrently over a snapshot, so changes to FailedSystems during the
			// await do not affect this loop.
			try
			{
				var currentFailedSystems = _connectionManager.FailedSystems.ToList();
				List<Task> tasks = new List<Task>();
				foreach (var system in currentFailedSystems)
				{
					tasks.Add(_connectionManager.Reconnect(system));
				}

				await Task.WhenAll(tasks);
			}
			finally
			{
				// This does not close the dialog!
				Cleanup();
			}
		}

		/// <summary>
		/// Perform cleanup (unregister messenger handlers)
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();

			try
			{
				// ObjectDisposedException from a second call skips the rest, so Unregister runs
				// only on the first call.
				_checkConnectionTimer.Change(-1, -1);
				_checkConnectionTimer.Dispose();
				_messenger.Unregister<ConnectionLostMessage>(this);
			}
			catch (ObjectDisposedException)
			{
				//Nothing to log. Most likely the timer was disposed of earlier and there was no need to do anything a second time.
			}
		}
	}
}
