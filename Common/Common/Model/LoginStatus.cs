namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// Outcome of logging in to a system, or of checking credentials against several systems. The
    /// credential check names its outcomes ValidLogin, InvalidLogin, NoNetwork and Mixed; they are
    /// the outcomes the login acts on under their other names.
    /// </summary>
    public enum LoginStatus
    {
        OK,
        ConnectionFailed,
        Unauthorized,
        Error,
        NoSystems,
        ValidLogin = OK,
        InvalidLogin = Unauthorized,
        NoNetwork = ConnectionFailed,
        Mixed = Error
    }
}
