namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Outcome of a test login: whether the system accepted it.
    /// </summary>
    public class LoginTesterResult
    {
        public bool Success { get; internal set; }
    }
}
