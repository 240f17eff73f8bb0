/*
 * Relays a host-pushed stream of data source states to the plugin's overlay as play/pause, removal
 * and timer callbacks. RegisterForVideoCellNotifications tells the host to start or stop
 * notifications and, when starting, opens the push stream that feeds DataSourceStateReceived. Each
 * state that passes its gates is pushed into a subject. A sampled subscription on that subject
 * drives OnVideoTimer at the requested interval on the injected scheduler. Play/pause is sent only
 * when the anchor or the source identifier changes, or when none has been sent since enabling.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Grpc.Core;
using NodaTime;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;

public class OverlayRegistrationComponent
{
	/// <summary>
	/// Floor for the timer interval; a request of 50 ms becomes 100 ms.
	/// </summary>
	private static readonly int MinimumVideoTimerIntervalMs = 100;
	
	private readonly IPluginClientIpc _ipc;
	private readonly IPluginAdapter _pluginAdapter;
	private readonly Subject<DataSourceState> _dataSourceStates;
	private readonly IScheduler _scheduler;
	private readonly IClock _clock;
	private CancellationTokenSource _dataSourceStateNotifications = new CancellationTokenSource();
	private IDisposable _dataSourceStateSubscription = Disposable.Empty;
	private bool _isReceivingVideoCellNotifications;
	private bool _hasSentInitialOnPlayPause;
	
	private DataSourceState _lastDataSourceState = new DataSourceState
	{
		DataSource = new DataSource(),
		IsOnScreen = false,
		PlaybackState = new PlaybackState()
	};

	public OverlayRegistrationComponent(IPluginClientIpc ipc, IPluginAdapter pluginAdapter, IScheduler scheduler,
		IClock clock)
	{
		_ipc = ipc;
		_pluginAdapter = pluginAdapter;
		_clock = clock;
		_scheduler = scheduler;
		_dataSourceStates = new Subject<DataSourceState>();
	}

	public bool IsPluginReadyToReceiveNotifications { get; set; }

	public Task RegisterForVideoCellNotifications(bool send, Metadata headers, TimeSpan? onVideoTimerInterval = null)
	{
		onVideoTimerInterval ??= TimeSpan.FromSeconds(1);
		
		// A repeated enable is ignored, so a second stream and subscription are not opened;
		// disables always go through.
		if (send && _isReceivingVideoCellNotifications)
		{
			return Task.CompletedTask;
		}

		_isReceivingVideoCellNotifications = send;

		// With no interval given, 1 s is used; 40 ms is raised to 100 ms, and 250 ms stays 250 ms.
		var interval = (onVideoTimerInterval.Value.TotalMilliseconds < MinimumVideoTimerIntervalMs)
			? TimeSpan.FromMilliseconds(MinimumVideoTimerIntervalMs)
			: onVideoTimerInterval.Value;

		// The host is told on both enable and disable, and the interval is sent as whole
		// milliseconds.
		_ipc.ContainerStateService.EnableVideoCellNotifications(
			new VideoCellNotificationsRequest { WantNotifications = send, NotificationInterval = (int)interval.TotalMilliseconds}, headers);

		if (!send)
		{
			// Cancelling makes DataSourceStateReceived drop any state still arriving, and
			// disposing stops the timer callbacks.
			_dataSourceStateNotifications.Cancel();
			_dataSourceStateSubscription.Dispose();
			_dataSourceStateSubscription = Disposable.Empty;
			_hasSentInitialOnPlayPause = false;
			return Task.CompletedTask;
		}

		// Sample emits the newest state at most once per interval, and only for intervals in which
		// a new state arrived.
		_dataSourceStateSubscription = _dataSourceStates
			.Sample(interval)
			.ObserveOn(_scheduler)
			.Subscribe(SendTimeChange);

		var response = _ipc.NotificationService.PushDataSourceStates(new Request(), headers);
		// A fresh source is needed because the previous one may already be cancelled.
		_dataSourceStateNotifications = new CancellationTokenSource();
		return response.ResponseStream.ForEach(DataSourceStateReceived, _dataSourceStateNotifications.Token);
	}

	private void SendTimeChange(DataSourceState dataSourceState)
	{
		var time = GetCurrentTime(dataSourceState);
		
		_pluginAdapter.Overlay?.OnVideoTimer(time);
	}

	private void DataSourceStateReceived(DataSourceState dataSourceState)
	{
		// States are dropped until the plugin is flagged ready and while no overlay exists,
		// without touching the last-state baseline.
		if (_dataSourceStateNotifications.IsCancellationRequested || !IsPluginReadyToReceiveNotifications)
		{
			return;
		}

		var overlay = _pluginAdapter.Overlay;

		if (overlay == null)
		{
			return;
		}

        // Off-screen states still reach the subject and the play/pause check after OnVideoRemoved.
        if (!dataSourceState.IsOnScreen)
        {
			if (_dataSourceStateNotifications.IsCancellationRequested)
			{
				return;
			}

			overlay.OnVideoRemoved();
        }

        _dataSourceStates.OnNext(dataSourceState);

		if (_lastDataSourceState.PlaybackState.Anchor != dataSourceState.PlaybackState.Anchor
		    || _lastDataSourceState.DataSource.UniqueIdentifier != dataSourceState.DataSource.UniqueIdentifier || !_hasSentInitialOnPlayPause)
		{
			var videoDataSource = dataSourceState.DataSource.UniqueIdentifier;
			var cameraNumber = dataSourceState.DataSource.Number;
			// Anchors below 1000 count as live.
			var isLive = dataSourceState.PlaybackState.Anchor < 1000;
			var isPlaying = dataSourceState.PlaybackState.Speed != 0;
            var time = GetCurrentTime(dataSourceState);

			if (_dataSourceStateNotifications.IsCancellationRequested)
			{
				return;
			}

			overlay.OnVideoPlayPause(videoDataSource, cameraNumber, isLive, isPlaying, time);
			_hasSentInitialOnPlayPause = true;
		}

		// Reached only when no early return happened, so a dropped state does not become the
		// comparison baseline.
		_lastDataSourceState = dataSourceState;
	}

    /// <summary>
    /// Returns the current UTC time when there is no playback state or the anchor is 0; otherwise
    /// returns anchor + (now in ms − initiate) × speed. Example: anchor 1,000,000, initiate 500,
    /// now 1,500 ms and speed 2 give 1,002,000 ms since the Unix epoch.
    /// </summary>
    private DateTime GetCurrentTime(DataSourceState dataSourceState)
    {
		var utcNow = _clock.GetCurrentInstant();

	    if (dataSourceState?.PlaybackState == null || dataSourceState.PlaybackState.Anchor == 0)
	    {
		    return utcNow.ToDateTimeUtc();
	    }

	    var initiate = dataSourceState.PlaybackState.Initiate;
		var speed = dataSourceState.PlaybackState.Speed;
		var anchor = dataSourceState.PlaybackState.Anchor;
		// Unix ticks are 100 ns each, so dividing by 10000 gives milliseconds.
		var offset = (long)((utcNow.ToUnixTimeTicks() / 10000L - initiate) * speed);
		var time = offset + anchor;
		return Instant.FromUnixTimeMilliseconds(time).ToDateTimeUtc();
    }
}
