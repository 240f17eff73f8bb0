using System;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Outcome of a test login: whether the system accepted it, and the error when it did not.
    /// </summary>
    public class LoginTesterResult
    {
        public bool Success { get; internal set; }

        public Exception Exception { get; internal set; }
    }
}
