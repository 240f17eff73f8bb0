/*
 * Takes windows in and out through paired register and unregister calls.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Tab
{
    internal interface ITopWindowKeyUpDownHelper
    {
        void RegisterWindow(Window window);

        void UnregisterWindow(Window window);
    }
}
