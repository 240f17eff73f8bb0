using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// Holds the element a cell's video is drawn on.
    /// </summary>
    public interface IHaveElement
    {
        IElement Element { get; }

        /// <summary>
        /// The id of the video controller drawing on the element.
        /// </summary>
        int ID { get; }
    }
}
