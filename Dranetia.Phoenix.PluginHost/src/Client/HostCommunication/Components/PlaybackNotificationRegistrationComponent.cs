/*
 * Turns a host-pushed stream of data source states into the plugin's playback callbacks: video
 * removed, paused, new source playing and play update. RegisterForPlaybackNotifications toggles
 * host notifications and, when enabling, opens the stream handled by DataSourceStateReceived. Each
 * on-screen state is compared with the previous on-screen state. An off-screen state, or
 * disabling, resets the comparison baseline to an empty state and clears the initial-play flag.
 * Exceptions thrown by the plugin's callbacks are logged inside the handler.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Grpc.Core;
using NodaTime;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;

internal class PlaybackNotificationRegistrationComponent : IDisposable
{
	private readonly ILogger _logger;
	private readonly IPluginClientIpc _ipc;
	private readonly IPluginAdapter _pluginAdapter;

	private CancellationTokenSource _notificationCancellationToken;
	private bool _hasSentInitialOnPlay;
	private bool _isReceivingNotifications;
	
	private DataSourceState _lastDataSourceState;

	public PlaybackNotificationRegistrationComponent(IPluginClientIpc ipc, IPluginAdapter pluginAdapter, ILogger logger)
	{
		_ipc = ipc;
		_logger = logger;
		_pluginAdapter = pluginAdapter;
		_notificationCancellationToken = new CancellationTokenSource();
		_lastDataSourceState = new DataSourceState
		{
			DataSource = new DataSource(),
			IsOnScreen = false,
			PlaybackState = new PlaybackState()
		};
	}

	/// <summary>
	/// Read from the adapter on every access rather than cached.
	/// </summary>
	private IOCCPluginPlaybackNotifications PlaybackNotifier => _pluginAdapter.PlaybackNotifier;

	public Task RegisterForPlaybackNotifications(bool send, bool provideMetadataAssociations, Metadata headers)
	{
		// A repeated enable is ignored so a second stream is not opened.
		if (send && _isReceivingNotifications)
		{
			return Task.CompletedTask;
		}
        
		_isReceivingNotifications = send;
		
		_logger.Info($"Register for playback notifications? {send}");
		
		// The interval is fixed at 1000 ms here.
		_ipc.ContainerStateService.EnableVideoCellNotifications(
			new VideoCellNotificationsRequest { WantNotifications = send, NotificationInterval = (int)TimeSpan.FromSeconds(1).TotalMilliseconds}, headers);

		if (!send)
		{
			_notificationCancellationToken.Cancel();
			_hasSentInitialOnPlay = false;
			// Resetting means the first playing state after a re-enable is reported as a new
			// source.
			_lastDataSourceState = new DataSourceState { DataSource = new DataSource(), IsOnScreen = false, PlaybackState = new PlaybackState() };
			return Task.CompletedTask;
		}

		var response = _ipc.NotificationService.PushDataSourceStates(new Request(), headers);
		_notificationCancellationToken = new CancellationTokenSource();
		return response.ResponseStream.ForEach(DataSourceStateReceived, _notificationCancellationToken.Token);
	}

	public void Dispose()
	{
		// Only stops local handling of the stream; the host is not told to stop.
		_notificationCancellationToken?.Cancel();
	}

	private void DataSourceStateReceived(DataSourceState dataSourceState)
	{
		if (_notificationCancellationToken.IsCancellationRequested)
		{
			return;
		}
		
		if (PlaybackNotifier == null)
		{
			return;
		}

		try
		{
            if (!dataSourceState.IsOnScreen)
            {
                if (_notificationCancellationToken.IsCancellationRequested)
                {
                    return;
                }

                PlaybackNotifier.OnVideoRemoved();
                _hasSentInitialOnPlay = false;
                _lastDataSourceState = new DataSourceState { DataSource = new DataSource(), IsOnScreen = false, PlaybackState = new PlaybackState() };
                return;
			}
            
			var previousState = _lastDataSourceState;
			// Stored before the comparison, so a state is compared with the previous on-screen
			// state only; off-screen states reset it to an empty state.
			_lastDataSourceState = dataSourceState;

			var previousDataSourceId = previousState.DataSource.UniqueIdentifier;
			// Only an anchor or source change triggers a callback; a speed change with the same
			// anchor and source sends nothing.
			if (previousState.PlaybackState.Anchor != dataSourceState.PlaybackState.Anchor ||
			    previousDataSourceId != dataSourceState.DataSource.UniqueIdentifier)
			{
				var videoDataSource = dataSourceState.DataSource.UniqueIdentifier;
				var isLive = dataSourceState.PlaybackState.Anchor < 1000;
				var isPlaying = dataSourceState.PlaybackState.Speed != 0;
				// Live playback reports no anchor or initiation time.
				var anchorTime = isLive ? (DateTime?)null : ToUtcDateTime(dataSourceState.PlaybackState.Anchor);
				var initiateTime = isLive ? (DateTime?)null : ToUtcDateTime(dataSourceState.PlaybackState.Initiate);

				// Pause takes precedence. Otherwise the first play since the last reset, or a
				// source change, gives OnNewVideoSourcePlaying, and anything else, such as a seek
				// on the same source, gives OnPlayUpdate.
				if (!isPlaying)
				{
					PlaybackNotifier.OnVideoPaused();
				}
				else if (!_hasSentInitialOnPlay || previousDataSourceId != dataSourceState.DataSource.UniqueIdentifier)
				{
					PlaybackNotifier.OnNewVideoSourcePlaying(
						PlayingState.CreateBuilder()
						.VideoDatasourceId(videoDataSource)
						.Live(isLive)
						.AnchorTime(anchorTime)
						.InitiationTime(initiateTime)
						.Speed(dataSourceState.PlaybackState.Speed)
						.Build());
                    _hasSentInitialOnPlay = true;
                }
                else
                {
					var speed = dataSourceState.PlaybackState.Speed;
					
					PlaybackNotifier.OnPlayUpdate(isLive, anchorTime, initiateTime, speed);
				}
			}
		}
		catch (Exception e)
		{
			_logger.Error($"Exception cause when calling IOCCPluginPlaybackNotiifications callback, msg={e.Message}");
			_logger.Exception(e);
		}
	}
	
	/// <summary>
	/// Converts Unix milliseconds to a UTC DateTime.
	/// </summary>
	private DateTime ToUtcDateTime(long unixTimeMillis)
	{
		var instantOffsetTime = Instant.FromUnixTimeMilliseconds(unixTimeMillis);
		return instantOffsetTime.ToDateTimeUtc();
	}
}
