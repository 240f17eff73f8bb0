using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Serenity.Interfaces.Custom;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// A component that has special logic for determining which window will own a given confirmation dialog.
    /// </summary>
    public interface IConfirmationDialogComponent
    {
        /// <summary>
        /// Displays the <paramref name="viewModel"/>. <paramref name="owner"/> is the shared logical owner
        /// of the displayed dialog. 
        /// </summary>
        /// <param name="viewModel">The confirmation dialog's view model. Contains the message content.</param>
        /// <param name="owner">
        /// The window that owns this dialog. <seealso cref="System.Windows.Window.Owner"/>  
        /// </param>
        /// <returns>
        /// <para>
        /// NULL if the user choose yes/no/cancel; NULL will be returned even if the button had any other text (such as Delete/Cancel or Overwrite/Abort).
        /// </para>
        /// <para>TRUE when the user selected Yes/Delete/OK. FALSE when the user selected No/Cancel/Abort.</para>
        /// </returns>
        bool? ShowConfirmationDialog(
            ConfirmationDialogViewModel viewModel,
            ISerWindow owner = null);

        /// <inheritdoc cref="ShowConfirmationDialog(ConfirmationDialogViewModel, ISerWindow)"/>
        bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Window owningWindow);

        /// <summary>
        /// Shutdown confirmations take two optional owner forms, an ISerWindow or a WPF Window.
        /// Both are null unless given.
        /// </summary>
        bool? ShowShutdownConfirmationDialog(ShutdownConfirmationDialogViewModel viewModel, ISerWindow owner = null, Window ownerWindow = null);

        /// <summary>
        /// This overload finds the dialog owner from a view model rather than from a window.
        /// </summary>
        bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, CommonViewModelBase ownerViewModel);
    }
}
