/*
 * Flags a tag exposes for filtering: public, private, owned, and folder tag.
 */
namespace Dranetia.Phoenix.UI.Tags
{
    public interface IFilterableTag
    {
        bool IsPublic { get; }
        bool IsPrivate { get; }
        bool IsOwner { get; }
        bool IsFolderTag { get; }
    }
}
