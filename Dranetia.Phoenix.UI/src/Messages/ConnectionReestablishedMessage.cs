/*
 * An MvvmLight message carrying a sequence of SystemModel objects, set once through a get-only
 * property and stored as the reference passed in.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Messages
{
    public class ConnectionReestablishedMessage : MessageBase
    {
        public IEnumerable<SystemModel> Systems { get; }

        public ConnectionReestablishedMessage(IEnumerable<SystemModel> systems)
        {
            Systems = systems;
        }
    }
}
