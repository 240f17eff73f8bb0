using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Message indicating that a request for bookmarks has loaded data and the caller should resolve the result
    /// </summary>
    public class BookmarksLoadedMessage : MessageBase
    {
    }
}
