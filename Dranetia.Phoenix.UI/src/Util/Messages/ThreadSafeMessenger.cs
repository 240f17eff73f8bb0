using Dranetia.Phoenix.Common.Threading;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;

namespace Dranetia.Phoenix.UI.Util.Messages
{
    /// <summary>
    /// The client's one message bus (Messenger.Default and the injected IMessenger): MvvmLight's messenger, whose
    /// registrations and sends are guarded by its own locks, so messages may be sent from any thread; they are
    /// delivered on the sender's thread.
    /// </summary>
    public class ThreadSafeMessenger : Messenger
    {
        public ThreadSafeMessenger(IDispatcher dispatcher, IClock clock)
        {
        }
    }
}
