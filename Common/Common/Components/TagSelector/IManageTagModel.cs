namespace Dranetia.Phoenix.Common.Components.TagSelector
{
    /// <summary>
    /// A tag in the tag manager, with what the user may do to it.
    /// </summary>
    public interface IManageTagModel
    {
        bool CanDelete { get; }

        bool CanUnlink { get; }

        bool CanLink { get; }
    }
}
