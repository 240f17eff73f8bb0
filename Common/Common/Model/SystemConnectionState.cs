namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// State of the connection to a system; the connection manager names a made or failed
    /// connection ConnectSucceeded or ConnectionFailure, the aliases of Connected and
    /// ConnectionFailed.
    /// </summary>
    public enum SystemConnectionState
    {
        Unknown,
        Connecting,
        Connected,
        ConnectedDegraded,
        ConnectionFailed,
        ConnectionLost,
        Disconnected,
        DisconnectedLocked,
        Notification,
        ConnectSucceeded = Connected,
        ConnectionFailure = ConnectionFailed
    }
}
