using System.Threading.Tasks;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// A command whose work is asynchronous; ExecuteAsync lets a caller await it.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter = null);

        void RaiseCanExecuteChanged();
    }
}
