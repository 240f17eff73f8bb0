// Stand-in for the video management server's client SDK (Dranetia.Serenity): sent when a PTZ command is refused because another cell holds the camera.
using System.Net;
using Dranetia.Serenity.Exceptions;

namespace Dranetia.Serenity.Messages
{
    public class PtzErrorMessage
    {
        public PtzErrorMessage(SerenityCode code, string message, string dataSourceId, HttpStatusCode statusCode = HttpStatusCode.Forbidden)
        {
            Code = code;
            Message = message;
            DataSourceId = dataSourceId;
            StatusCode = statusCode;
        }

        public SerenityCode Code { get; }
        public string Message { get; }
        public string DataSourceId { get; }
        public HttpStatusCode StatusCode { get; }
        public bool Handled { get; set; }
    }
}
