// Stand-in for the video management server's client SDK (Dranetia.Serenity): sent when a request to a system could not be made.
using System;

namespace Dranetia.Serenity.Messages
{
    public class SerenityHttpRequestExceptionMessage
    {
        public SerenityHttpRequestExceptionMessage(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }

        public Exception Exception { get; }

        public string GetExceptionReason()
        {
            return Exception?.GetBaseException().Message;
        }
    }
}
