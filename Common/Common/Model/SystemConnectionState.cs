namespace Dranetia.Phoenix.Common.Model
{
    public enum SystemConnectionState
    {
        Unknown,
        Connecting,
        Connected,
        ConnectedDegraded,
        ConnectSucceeded,
        ConnectionFailed,
        ConnectionFailure,
        ConnectionLost,
        Disconnected,
        DisconnectedLocked,
        Notification
    }
}
