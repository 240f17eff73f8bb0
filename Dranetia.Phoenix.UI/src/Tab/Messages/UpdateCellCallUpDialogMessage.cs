using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that sets the viewmodel of a call-up dialog.
    /// </summary>
    public class UpdateCellCallUpDialogMessage : MessageBase
    {
        /// <summary>
        /// With both defaults, no view model is given and UseSelected is true, so the dialog takes
        /// the selected cell.
        /// </summary>
        public UpdateCellCallUpDialogMessage(CellViewModelBase viewModel = null, bool useSelected = true)
        {
            ViewModel = viewModel;
            UseSelected = useSelected;
        }

        /// <summary>
        /// Cell to load into the call-up dialog. If not set, the selected cell will be used.
        /// </summary>
        public CellViewModelBase ViewModel { get; set; }

        /// <summary>
        /// Set to true when dialog is opened via a shortcut key or joy stick - false when from a GUI click
        /// </summary>
        public bool UseSelected { get; set; }
    }
}
