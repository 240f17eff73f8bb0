using System.Net;

namespace Dranetia.Phoenix.Common.Networking
{
    public static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// Whether the status is one of success (200 to 299), as HttpResponseMessage.IsSuccessStatusCode tells.
        /// </summary>
        public static bool IsSuccessStatusCode(this HttpStatusCode statusCode)
        {
            return (int)statusCode >= 200 && (int)statusCode <= 299;
        }
    }
}
