/*
 * Manages two independent host-pushed subscriptions, camera on-screen changes and thumbnail
 * preference. Each has its own flag and cancellation source, and each forwards items to the
 * plugin's General callbacks when present. Enabling a subscription that is already active is
 * ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;

public class RegistrationComponent
{
	private readonly IPluginClientIpc _ipc;
	private readonly IPluginAdapter _pluginAdapter;

	private CancellationTokenSource _onScreenNotifications = new CancellationTokenSource();
	private bool _isReceivingOnScreenNotifications;

	private CancellationTokenSource _thumbnailNotifications = new CancellationTokenSource();
	private bool _isReceivingThumbnailPreferance;

	public RegistrationComponent(IPluginClientIpc ipc, IPluginAdapter pluginAdapter)
	{
		_ipc = ipc;
		_pluginAdapter = pluginAdapter;
	}

	public Task RegisterForOnScreenNotifications(bool send, Metadata headers)
	{
		if (send && _isReceivingOnScreenNotifications)
		{
			return Task.CompletedTask;
		}

		_isReceivingOnScreenNotifications = send;
        
		_ipc.ContainerStateService.EnableCameraOnScreenNotifications(
			new CameraOnScreenNotificationRequest { WantNotifications = send }, headers);

		if (!send)
		{
			_onScreenNotifications.Cancel();
			return Task.CompletedTask;
		}

		var dataSourceShownResponse = _ipc.NotificationService.PushDataSourceShown(new Request(), headers);
		var dataSourceRemovedResponse = _ipc.NotificationService.PushDataSourceRemoved(new Request(), headers);
		_onScreenNotifications = new CancellationTokenSource();
		// Shown and removed items arrive on separate streams, mapped to true and false; the task
		// completes when both streams finish.
		return Task.WhenAll(
			dataSourceShownResponse.ResponseStream.ForEach(p => _pluginAdapter.General?.OnCameraOnScreen(p.UniqueIdentifier, true), _onScreenNotifications.Token),
			dataSourceRemovedResponse.ResponseStream.ForEach(p => _pluginAdapter.General?.OnCameraOnScreen(p.UniqueIdentifier, false), _onScreenNotifications.Token));
	}

	public Task RegisterForThumbnailPreference(bool send, Metadata headers)
	{
		// Disable is handled first and only cancels locally. Unlike on-screen notifications, the
		// host is not told to stop, and repeated disables are harmless.
		if (!send)
		{
			_thumbnailNotifications.Cancel();
			_isReceivingThumbnailPreferance = false;
			return Task.CompletedTask;
		}

		if (send && _isReceivingThumbnailPreferance)
		{
			return Task.CompletedTask;
		}

		_isReceivingThumbnailPreferance = send;

		var response = _ipc.NotificationService.PushThumbnailNotifications(new Request(), headers);
		_thumbnailNotifications = new CancellationTokenSource();
		return response.ResponseStream.ForEach(p => _pluginAdapter.General?.OnThumbnailPreferenceNotification(p.IsOn), _thumbnailNotifications.Token);
	}
}
