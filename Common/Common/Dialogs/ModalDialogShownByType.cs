namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// What a modal dialog is shown over.
    /// </summary>
    public enum ModalDialogShownByType
    {
        MainWindow,
        ChildWindow,
        /// <summary>
        /// Shown while the application starts, before any window of it exists.
        /// </summary>
        AppStartup
    }
}
