namespace Dranetia.Phoenix.Common.Components.TagSelector
{
    /// <summary>
    /// A tag as the tag lists show it.
    /// </summary>
    public interface ITagModel
    {
        string Name { get; }

        string ToolTip { get; }

        string ViewOwnerName { get; }

        bool IsOwnedByAnotherUser { get; }
    }
}
