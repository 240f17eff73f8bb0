namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// Why a stream failed or degraded.
    /// </summary>
    public enum StreamError
    {
        /// <summary>
        /// None is 0 and the default. It is what NoErrorStreamMessage reports.
        /// </summary>
        None,
        InvalidFile,
        ConnectionLost,
        DecodeError,
        Unsupported,
        Timeout,
        ServerParamsInvalid,
        ServerResourceAllocFailed,
        ServerNotFound,
        ServerDisconnected,
        ServerTimeout,
        OperationCancelled,
        StreamDenied,
        ConnectionFailed,
        AuthenticationFailed,
        ServerError,
        NetworkUnreachable,
        StreamNotFound,
        NoAccess,
        EndOfStream,
        NoRecording,
        AudioOnly,
        CameraDisabled,
        DataSourceOffline,
        DataSourceInterfaceNotFound,
        StandaloneStorageNotConnected,
        ClipNotAvailable,
        /// <summary>
        /// These aliases share values, so ToString may return either name. The message constructors
        /// use ToString as their fallback text.
        /// </summary>
        UnsupportedFormat = Unsupported,
        Permissions = NoAccess,
        REQUEST_TIMEOUT = Timeout
    }
}
