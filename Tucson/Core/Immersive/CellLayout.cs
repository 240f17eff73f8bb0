namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// How an immersive (panoramic) camera's views are laid out in its cell.
    /// </summary>
    public enum CellLayout
    {
        All,
        Split,
        DynamicSplit,
        AllEqual,
        Thumbnail
    }
}
