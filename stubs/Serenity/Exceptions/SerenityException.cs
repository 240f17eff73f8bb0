// Stand-in for the video management server's client SDK (Dranetia.Serenity): an error answer from a system.
using System;
using System.Net;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Exceptions
{
    public class SerenityException : Exception
    {
        public SerenityException(HttpStatusCode httpCode, SerenityCode code, string message)
            : this(new SerError(code, message), httpCode)
        {
        }

        public SerenityException(ISerError error, HttpStatusCode httpCode) : base(error?.Message)
        {
            SerenityError = error;
            HttpCode = httpCode;
        }

        public ISerError SerenityError { get; }

        public HttpStatusCode HttpCode { get; }

        public SerenityCode Code => SerenityError?.Code ?? SerenityCode.None;

        public bool IsPasswordExpired => Code == SerenityCode.SerenityPasswordExpired;

        public string GetDescription()
        {
            return string.IsNullOrEmpty(Message) ? Code.ToString() : $"{Code}: {Message}";
        }
    }
}
