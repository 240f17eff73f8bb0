// Stand-in for the SDK's error of the single sign-on helper when the domain cannot be reached.
using System;

namespace Dranetia.Serenity.Utils
{
    public class ActiveDirectoryUnavailableException : Exception
    {
        public ActiveDirectoryUnavailableException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
