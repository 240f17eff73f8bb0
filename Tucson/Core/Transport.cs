using System.ComponentModel;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// How a stream's packets travel.
    /// </summary>
    public enum Transport
    {
        None,
        [Description("UDP")]
        Udp,
        [Description("UDP multicast")]
        Multicast,
        [Description("TCP")]
        Tcp,
        [Description("HTTP")]
        Http
    }
}
