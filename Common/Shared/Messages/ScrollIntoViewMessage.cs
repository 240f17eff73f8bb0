namespace Dranetia.Phoenix.Shared.Messages
{
    /// <summary>
    /// Asks the list shown for a view model (the message token) to scroll the item into view.
    /// </summary>
    public class ScrollIntoViewMessage
    {
        public ScrollIntoViewMessage(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
