/*
 * Defines a refreshable item that exposes loading text and a refresh command.
 */
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Prime
{
    public interface IMissionControlRefresh
    {
        string LoadingText { get; }
        ICommand RefreshCommand { get; }
    }
}
