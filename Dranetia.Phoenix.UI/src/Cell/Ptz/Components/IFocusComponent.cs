/*
 * Moves camera focus in or out until Stop is called.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface IFocusComponent : IPtzComponent
    {
        Task FocusIn();

        Task FocusOut();

        Task Stop();
    }
}
