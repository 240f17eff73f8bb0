/*
 * An item in a dialog with a name and two actions, each taking a bool. The primary action is
 * asynchronous and the secondary one is synchronous. ResetState resets the item.
 */
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Dialogs
{
    public interface IActionableItem
    {
        string Name { get; }
        Func<bool, Task> PrimaryAction { get; }
        Action<bool> SecondaryAction { get; }
        void ResetState();
    }
}
