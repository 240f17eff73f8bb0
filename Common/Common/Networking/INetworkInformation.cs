namespace Dranetia.Phoenix.Common.Networking
{
    /// <summary>
    /// The workstation's network addresses.
    /// </summary>
    public interface INetworkInformation
    {
        /// <summary>
        /// This machine's IP address on the route to the server, or null when the server can't be reached.
        /// </summary>
        string GetIP(string serverAddress);
    }
}
