using Microsoft.Xaml.Behaviors;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Command action for closing a dialog.
    /// </summary>
    public class CloseActionableDialogEventHandler : TargetedTriggerAction<ICloseable>
    {
        /// <summary>
        /// Invokes the action.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void Invoke(object parameter)
        {
            // Target must be set in XAML; with no target this call throws.
            Target.Close();
        }
    }
}
