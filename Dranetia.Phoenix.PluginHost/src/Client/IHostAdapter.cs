/*
 * Groups the host-side service interfaces a plugin client is given, one property per interface.
 * Alongside them sit the IHost object and the video-position and data-source setters.
 */
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public interface IHostAdapter
    {
        IOCCHost1 Core { get; }

        IOCCHostGeneral General { get; }

        IOCCHostJoystick Joystick { get; }

        IOCCHostOverlay Overlay { get; }

        IOCCHostOverlayEx OverlayEx { get; }

        IOCCHostVideoOverlay VideoOverlay { get; }

        IOCCHostOverlayDrawingService OverlayDrawingService { get; }

        IOCCHostRegisterForDragDrop DragDrop { get; }

        IOCCHostSerenity Serenity { get; }

        IOCCHostPlaybackController PlaybackController { get; }

        IOCCHostLookupDatasourceIDs LookupDataSourceIds { get; }

        IHost Host { get; }

        IOCCHostSetVideoPosition StreamPosition { get; }

        IOCCHostSetDatasource SetDataSource { get; }
    }
}
