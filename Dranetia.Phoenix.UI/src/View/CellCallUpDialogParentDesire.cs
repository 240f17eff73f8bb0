namespace Dranetia.Phoenix.UI.View
{
    /// <summary>
    /// Says how a cell container wants the Cell Call Up Dialog handled.
    /// </summary>
    public enum CellCallUpDialogParentDesire
    {
        /// <summary>
        /// Defers to the selected state instead of forcing the dialog open or closed.
        /// </summary>
        UseSelected,

        /// <summary>
        /// This container wants to control the Presence of the Cell Call Up Dialog window.
        /// </summary>
        WantsCellCallUpDialog,

        /// <summary>
        /// This container wants the Cell Call Up Dialog kept away.
        /// </summary>
        DoesNotWantCellCallUpDialog,
        UseCell = WantsCellCallUpDialog,
        RevertToPrevious = DoesNotWantCellCallUpDialog
    }
}
