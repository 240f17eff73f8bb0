namespace Dranetia.Phoenix.Common.NamedPipes
{
    /// <summary>
    /// Asks the companion tool to select a device.
    /// </summary>
    public class SelectDeviceMessage : NamedPipesMessage
    {
        public string DataSourceID { get; set; }

        public string DeviceID { get; set; }

        public string IPAddress { get; set; }

        public string SerialNumber { get; set; }
    }
}
