/*
 * Relays three host-pushed video view streams to the plugin's video overlay: stream aspect ratio,
 * digital PTZ rectangle and view window with rotation. Each stream has its own cancellation
 * source, last value, subject and initial-send flag. RegisterForVideoViewNotifications starts or
 * stops all three together. Each handler forwards a value only when it differs by Equals from the
 * previous one, or when none has been sent since enabling. Handlers check both their token and the
 * shared receiving flag before acting.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using Grpc.Core;
using NodaTime;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;

public class VideoOverlayRegistrationComponent
{
	private readonly IPluginClientIpc _ipc;
	private readonly IPluginAdapter _pluginAdapter;
	/// <summary>
	/// Every value that reaches a handler while an overlay exists is pushed into its subject,
	/// whether or not it changed.
	/// </summary>
	private readonly Subject<VideoViewStreamAspectRatio> _videoViewStreamAspectRatio;
	private readonly Subject<VideoViewDigitalPtzInfo> _videoViewDptzInfo;
	private readonly Subject<VideoViewWindow> _videoViewWindow;
	private CancellationTokenSource _videoViewStreamAspectRatioNotifications = new CancellationTokenSource();
	private CancellationTokenSource _videoViewDptzInfoNotifications = new CancellationTokenSource();
	private CancellationTokenSource _videoViewWindowNotifications = new CancellationTokenSource();
	private bool _hasSentInitialVideoViewStreamAspectRatio;
	private bool _hasSentInitialVideoViewDptzInfo;
	private bool _hasSentInitialVideoViewWindow;
	private bool _isReceivingVideoViewNotifications;
	/// <summary>
	/// Start as empty messages; the initial-send flags make sure the first real value is delivered
	/// even if it equals these.
	/// </summary>
	private VideoViewStreamAspectRatio _lastVideoViewStreamAspectRatio = new VideoViewStreamAspectRatio();
	private VideoViewDigitalPtzInfo _lastVideoViewDptzInfo = new VideoViewDigitalPtzInfo();
	private VideoViewWindow _lastVideoViewWindow = new VideoViewWindow();

	public VideoOverlayRegistrationComponent(IPluginClientIpc ipc, IPluginAdapter pluginAdapter, IClock clock)
	{
		_ipc = ipc;
		_pluginAdapter = pluginAdapter;

		_videoViewStreamAspectRatio = new Subject<VideoViewStreamAspectRatio>();
		_videoViewDptzInfo = new Subject<VideoViewDigitalPtzInfo>();
		_videoViewWindow = new Subject<VideoViewWindow>();
	}

	public void RegisterForVideoViewNotifications(bool send, Metadata headers)
	{
		// A repeated enable is ignored so duplicate streams are not opened.
		if (send && _isReceivingVideoViewNotifications)
		{
			return;
		}

		_isReceivingVideoViewNotifications = send;

		_ipc.ContainerStateService.EnableVideoViewNotifications(
			new VideoViewNotificationsRequest { WantNotifications = send }, headers);

		if (!send)
		{
			_videoViewStreamAspectRatioNotifications.Cancel();
			_videoViewDptzInfoNotifications.Cancel();
			_videoViewWindowNotifications.Cancel();
			// Last values are kept but the flags are cleared, so the first value after re-enabling
			// is sent even if unchanged.
			_hasSentInitialVideoViewStreamAspectRatio = false;
			_hasSentInitialVideoViewDptzInfo = false;
			_hasSentInitialVideoViewWindow = false;
			return;
		}

		var videoViewStreamAspectRatio = _ipc.NotificationService.PushVideoViewStreamAspectRatio(new Request(), headers);
		_videoViewStreamAspectRatioNotifications = new CancellationTokenSource();
		// The returned tasks are not kept; the method returns once all three streams are started.
		videoViewStreamAspectRatio.ResponseStream.ForEach(VideoViewStreamAspectRatioReceived, _videoViewStreamAspectRatioNotifications.Token);

		var videoViewDptzInfo = _ipc.NotificationService.PushVideoViewDigitalPtzInfo(new Request(), headers);
		_videoViewDptzInfoNotifications = new CancellationTokenSource();
		videoViewDptzInfo.ResponseStream.ForEach(VideoViewDptzInfoReceived, _videoViewDptzInfoNotifications.Token);

		var videoViewWindow = _ipc.NotificationService.PushVideoViewWindow(new Request(), headers);
		_videoViewWindowNotifications = new CancellationTokenSource();
		videoViewWindow.ResponseStream.ForEach(VideoViewWindowReceived, _videoViewWindowNotifications.Token);
	}

	private void VideoViewStreamAspectRatioReceived(VideoViewStreamAspectRatio videoViewStreamAspectRatio)
	{
		if (_videoViewStreamAspectRatioNotifications.IsCancellationRequested || !_isReceivingVideoViewNotifications)
		{
			return;
		}

		// The baseline is updated before the overlay check, so values seen while there is no
		// overlay still count as previous.
		var previousVideoViewStreamAspectRatio = _lastVideoViewStreamAspectRatio;
		_lastVideoViewStreamAspectRatio = videoViewStreamAspectRatio;
		var videoOverlay = _pluginAdapter.VideoOverlay;
		if (videoOverlay == null)
		{
			return;
		}

		_videoViewStreamAspectRatio.OnNext(videoViewStreamAspectRatio);
		if (!previousVideoViewStreamAspectRatio.Equals(videoViewStreamAspectRatio) ||
		    !_hasSentInitialVideoViewStreamAspectRatio)
		{
			// Rechecked so a value is not delivered if cancellation arrived during the work above.
			if (_videoViewStreamAspectRatioNotifications.IsCancellationRequested)
			{
				return;
			}

			videoOverlay.OnVideoViewStreamAspectRatio(videoViewStreamAspectRatio.AspectRatio);
			_hasSentInitialVideoViewStreamAspectRatio = true;
		}
	}

	private void VideoViewDptzInfoReceived(VideoViewDigitalPtzInfo videoViewDptzInfo)
    {
        if (_videoViewDptzInfoNotifications.IsCancellationRequested || !_isReceivingVideoViewNotifications)
        {
            return;
        }

        var previousVideoViewDptzInfo = _lastVideoViewDptzInfo;
        _lastVideoViewDptzInfo = videoViewDptzInfo;
        var videoOverlay = _pluginAdapter.VideoOverlay;
        if (videoOverlay == null)
        {
            return;
        }

        _videoViewDptzInfo.OnNext(videoViewDptzInfo);
        if (!previousVideoViewDptzInfo.Equals(videoViewDptzInfo) || !_hasSentInitialVideoViewDptzInfo)
        {
            if (_videoViewDptzInfoNotifications.IsCancellationRequested)
            {
                return;
            }

            // The PTZ region is passed as a WPF Rect; a negative width or height makes the Rect
            // constructor throw.
            var dptzInfo = new Rect(videoViewDptzInfo.X, videoViewDptzInfo.Y,
				                    videoViewDptzInfo.Width, videoViewDptzInfo.Height);
			
			videoOverlay.OnVideoViewDigitalPtzInfo(dptzInfo);
			_hasSentInitialVideoViewDptzInfo = true;
        }
    }

    private void VideoViewWindowReceived(VideoViewWindow videoViewWindow)
    {
        if (_videoViewWindowNotifications.IsCancellationRequested || !_isReceivingVideoViewNotifications)
        {
            return;
        }

        var previousVideoViewWindow = _lastVideoViewWindow;
        _lastVideoViewWindow = videoViewWindow;
        var videoOverlay = _pluginAdapter.VideoOverlay;
        if (videoOverlay == null)
        {
            return;
        }

        _videoViewWindow.OnNext(videoViewWindow);
        if (!previousVideoViewWindow.Equals(videoViewWindow) || !_hasSentInitialVideoViewWindow)
        {
            if (_videoViewWindowNotifications.IsCancellationRequested)
            {
                return;
            }

            // Same Rect construction as for digital PTZ, and the rotation is passed alongside the
            // region.
            var region = new Rect(videoViewWindow.X, videoViewWindow.Y, 
								  videoViewWindow.Width, videoViewWindow.Height);

	        videoOverlay.OnVideoViewWindow(region, videoViewWindow.Rotation);
	        _hasSentInitialVideoViewWindow = true;
        }
    }
}
