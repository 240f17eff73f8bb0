namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// Keeps the monitor viewers that are shown, so that changes of their monitors reach them; a
    /// monitor wall view's data context hands its viewers on to it.
    /// </summary>
    public interface IMonitorViewerRegistry
    {
        void Register(MonitorViewer monitorViewer);

        void Unregister(MonitorViewer monitorViewer, string monitorID);
    }
}
