using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The panel a cell view shows its video and overlays on, bound to the cell's view model.
    /// </summary>
    public interface IOverlayPanel : IElement
    {
        object DataContext { get; set; }
    }
}
