namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Describes what state the export dialog and export sequence are in.
    /// </summary>
    public enum ExportRetrimMode
    {
        /// <summary>
        /// Moves from UNSET to PREVIEW or RETRIM as the user works in the dialog.
        /// </summary>
        UNSET,     // initial state, no retrim has been set

        PREVIEW,   // the in-dialog preview player has been opened - time mode range slider and preview button should be disabled
        RETRIM     // a retrim has been set - the preview button should LAUNCH but the preview player should be disabled
    }
}
