/*
 * Holds the state for a dialog that lists actionable items with one or two buttons. The
 * constructor checks the buttons, makes sure one of them is the default, and wraps each button's
 * command in Button1Command or Button2Command. Pressing either button raises CloseDialogEvent and
 * then runs that button's command. The dialog is also asked to close once DialogItems becomes
 * empty. The constructor without a width uses 400.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Dialogs
{
    public class ActionableItemDialogViewModel : DialogViewModelBase
    {
        public RelayCommand Button1Command { get; private set; }
        public event EventHandler<EventArgs> CloseDialogEvent;
        public RelayCommand Button2Command { get; private set; }
        public DialogButtonModel Button1 { get; private set; }
        public DialogButtonModel Button2 { get; private set; }

        public ObservableCollection<IActionableItem> DialogItems { get; set; }

        /// <summary>
        /// A variant of the Constructor that allows the 'width' of the Dialog Item in the list to be specified
        /// </summary>
        /// <param name="dialogTitle">The dialog title.</param>
        /// <param name="items">The items shown in the dialog.</param>
        /// <param name="itemAction">The item action.</param>
        /// <param name="dialogWidth">The dialog width.</param>
        /// <param name="buttons">The dialog buttons.</param>
        public ActionableItemDialogViewModel(string dialogTitle, ObservableCollection<IActionableItem> items,
            Action itemAction, double dialogWidth, params DialogButtonModel[] buttons)
        {
            // A null or empty array throws ArgumentNullException, and three or more buttons throw
            // ArgumentOutOfRangeException, so the rest of the constructor sees only one or two
            // buttons.
            if (buttons == null || buttons.Length == 0)
            {
                throw new ArgumentNullException("A minimum of 1 button is needed.");
            }

            if (buttons.Length >= 3)
            {
                throw new ArgumentOutOfRangeException("A maximum of 2 buttons is supported.");
            }

            var defFound = false;
            var cancelButtonFound = false;
            var cancelButtonIndex = 0;
            var buttonIteration = 0;

            // A second default or a second cancel button throws ArgumentException. The cancel
            // button's index is kept for choosing the default below.
            foreach (var dialogButtonModel in buttons)
            {
                if (dialogButtonModel.DefaultButton)
                {
                    if (defFound)
                    {
                        throw new ArgumentException("There can only be one default button.");
                    }

                    defFound = true;
                }

                if (dialogButtonModel.CancelButton)
                {
                    if (cancelButtonFound)
                    {
                        throw new ArgumentException("There can only be one cancel button.");
                    }

                    cancelButtonFound = true;
                    cancelButtonIndex = buttonIteration;
                }

                ++buttonIteration;
            }

            // With no default given, the last button is replaced in the array by a default button
            // with the same Text and Command. For example, [Save, Cancel(cancel)] turns Cancel
            // into a DialogButtonDefaultCancel, while [Cancel(cancel), Save] turns Save into a
            // DialogButtonDefault.
            if (!defFound)
            {
                // if we don't have a default set and we have a cancel button and it is the last button in the list,
                // set the default cancel button.
                if (cancelButtonFound && buttons.Length - 1 == cancelButtonIndex)
                {
                    buttons[buttons.Length - 1] = new DialogButtonDefaultCancel(buttons[buttons.Length - 1].Text,
                        buttons[buttons.Length - 1].Command);
                }
                // set the last button as the default button.
                else
                {
                    buttons[buttons.Length - 1] = new DialogButtonDefault(buttons[buttons.Length - 1].Text,
                        buttons[buttons.Length - 1].Command);
                }
            }

            DialogTitle = dialogTitle;
            DialogItems = items;
            DialogWidth = dialogWidth;

            // After the checks the length is 1 or 2, so Button1 is always set and Button2 stays
            // null when there is a single button.
            if (buttons.Length >= 1)
            {
                Button1 = buttons[0];
            }

            if (buttons.Length >= 2)
            {
                Button2 = buttons[1];
            }

            // Both commands exist even when Button2 is null. Executing Button2Command then still
            // raises CloseDialogEvent but runs no button command.
            Button1Command = new RelayCommand(() => ExecuteButtonCommand(Button1?.Command));
            Button2Command = new RelayCommand(() => ExecuteButtonCommand(Button2?.Command));

            // This subscription lets any change that empties DialogItems ask the dialog to close.
            DialogItems.CollectionChanged += DialogItems_CollectionChanged;
        }
        private void DialogItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a change that leaves zero items raises the close event; changes that leave
            // items in the list do nothing.
            if (DialogItems.Count == 0)
            {
                if (null != CloseDialogEvent)
                {
                    DispatchHelper.DispatchIfNeeded(Application.Current,
                        () => { CloseDialogEvent(this, null); });
                }
            }
        }

        /// <summary>
        /// The Constructor for the Actionable Item Dialog
        /// </summary>
        public ActionableItemDialogViewModel(string dialogTitle, ObservableCollection<IActionableItem> items,
            Action itemAction, params DialogButtonModel[] buttons)
            : this(dialogTitle, items, itemAction, 400, buttons)
        {
        }

        /// <summary>
        /// The close event is raised before the button's command runs. The command gets a null
        /// parameter and is skipped when CanExecute(null) returns false.
        /// </summary>
        private void ExecuteButtonCommand(ICommand buttonCallbackCommand)
        {
            if (CloseDialogEvent != null)
            {
                CloseDialogEvent(this, null);
            }

            if (buttonCallbackCommand != null)
            {
                if (buttonCallbackCommand.CanExecute(null))
                {
                    buttonCallbackCommand.Execute(null);
                }
            }
        }
    }
}
