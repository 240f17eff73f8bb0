/*
 * Lets a cell-side object react when the Escape key is pressed.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    public interface IHaveEscapeKeyHandler
    {
        void EscKeyPressed();
    }
}
