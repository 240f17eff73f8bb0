namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// The parts of a split immersive cell: the overview above, the steerable view below, and the divider.
    /// </summary>
    public enum SubCell
    {
        Cell1,
        Cell2,
        Divider,
        // The name the client's cells give the steerable view.
        PtzableView = Cell2
    }
}
