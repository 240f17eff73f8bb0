// Stand-in for the video management server's client SDK (Dranetia.Serenity): the answer of a system to a change.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerenityResponse : ISerResponse<object>
    {
        public SerenityResponse(bool isSuccess, string message, object resource)
        {
            IsSuccess = isSuccess;
            Message = message;
            Resource = resource;
        }

        public bool IsSuccess { get; }
        public string Message { get; }
        public object Resource { get; }
    }
}
