namespace Dranetia.Phoenix.Common.Components.TagSelector
{
    /// <summary>
    /// A tag, or a group of same-named tags, that tag lists sort by name.
    /// </summary>
    public interface ISortableTag
    {
        string Name { get; }
    }
}
