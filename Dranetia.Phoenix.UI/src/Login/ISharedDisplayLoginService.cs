/*
 * Defines an asynchronous login that takes no arguments, plus a reset for whether the user started
 * the logoff.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Login
{
    public interface ISharedDisplayLoginService
    {
        Task AttemptLogin();
        void ResetDidUserInitiateLogoff();
    }
}
