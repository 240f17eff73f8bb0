/*
 * Generic base for orders that act on a target of type T through an awaitable Execute.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public abstract class ControlOrder<T>
    {
        protected ControlOrder()
        {
        }

        public abstract Task Execute(T tab);
    }
}
