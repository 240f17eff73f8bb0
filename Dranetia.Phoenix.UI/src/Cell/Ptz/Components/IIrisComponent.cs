/*
 * Opens or closes the camera iris until Stop is called.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface IIrisComponent : IPtzComponent
    {
        Task Open();

        Task Close();

        Task Stop();
    }
}
