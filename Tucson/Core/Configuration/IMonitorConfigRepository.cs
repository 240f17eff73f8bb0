namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The workstation's monitors and the settings kept for each (monitor number, decoder), as stored
    /// in the monitor configuration file.
    /// </summary>
    public interface IMonitorConfigRepository
    {
        MonitorConfigCollection MonitorConfigCollection { get; }

        /// <summary>
        /// The configured monitors with their check.
        /// </summary>
        MonitorConfigManager MonitorManager { get; }

        /// <summary>
        /// Writes the monitor configuration file; notify tells the listeners that it changed.
        /// </summary>
        void Save(bool notify);

        /// <summary>
        /// The VNC server's extra ports for the network (decoder) monitors: "port:WxH+X+Y", one a monitor, comma
        /// separated.
        /// </summary>
        string GetVncExtraPortsConfigurationString();
    }
}
