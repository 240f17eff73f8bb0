namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// The linked-PTZ side of a cell (its linked cameras follow where its video is steered), as a cell hands it to
    /// the PTZ adapters of its video.
    /// </summary>
    public interface ILinkedPtzOperations
    {
    }
}
