namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// Outcome of logging in to a system, or of checking credentials against several systems.
    /// </summary>
    public enum LoginStatus
    {
        OK,
        ConnectionFailed,
        Unauthorized,
        Error,
        ValidLogin,
        InvalidLogin,
        NoNetwork,
        Mixed,
        NoSystems
    }
}
