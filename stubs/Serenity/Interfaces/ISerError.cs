// Stand-in for the video management server's client SDK (Dranetia.Serenity): the error a system answers with.
using Dranetia.Serenity.Exceptions;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerError
    {
        SerenityCode Code { get; }
        string Message { get; }
        ISerResourceBase Resource { get; }
        bool CanChangePassword { get; }
    }
}
