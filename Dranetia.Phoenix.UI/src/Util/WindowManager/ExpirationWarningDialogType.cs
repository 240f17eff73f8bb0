namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Identifies which resources to use when rendering the icon and text describing
    /// the system licensing status.
    /// </summary>
    public enum ExpirationWarningDialogType
    {
        /// <summary>
        /// Each member picks a different icon and message set for the expiration warning dialog.
        /// </summary>
        Sup,
        SupMsa,
        Feature,
        EvalFeature
    }
}
