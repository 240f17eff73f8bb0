// Stand-in for the video management server's client SDK (Dranetia.Serenity): whether a system kept a change.
namespace Dranetia.Serenity.Resources
{
    public class ChangeResult
    {
        public ChangeResult(bool isSuccess, string message = null)
        {
            IsSuccess = isSuccess;
            Message = message;
        }

        public bool IsSuccess { get; }
        public string Message { get; }

        public static implicit operator bool(ChangeResult result)
        {
            return result != null && result.IsSuccess;
        }
    }
}
