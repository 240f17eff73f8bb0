/*
 * Gives access to the builder that produces folder view tree nodes.
 */
namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public interface ITreeViewManager
    {
        ITreeViewBuilder TreeViewBuilder { get; }
    }
}
