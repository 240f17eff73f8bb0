// Stand-in for the video management server's client SDK (Dranetia.Serenity): the answer when a client data object is too large to store.
using System;

namespace Dranetia.Serenity.Resources.Custom
{
    public class EntityTooLargeException : Exception
    {
        public EntityTooLargeException(string message) : base(message)
        {
        }
    }
}
