// Stand-in for the video management server's client SDK (Dranetia.Serenity): the error a system answers with.
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerError : ISerError
    {
        public SerError(SerenityCode code, string message, ISerResourceBase resource = null, bool canChangePassword = false)
        {
            Code = code;
            Message = message;
            Resource = resource;
            CanChangePassword = canChangePassword;
        }

        public SerenityCode Code { get; }
        public string Message { get; }
        public ISerResourceBase Resource { get; }
        public bool CanChangePassword { get; }
    }
}
