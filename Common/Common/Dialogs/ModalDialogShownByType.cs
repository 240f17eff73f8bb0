namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// What a modal dialog is shown over.
    /// </summary>
    public enum ModalDialogShownByType
    {
        MainWindow,
        ChildWindow
    }
}
