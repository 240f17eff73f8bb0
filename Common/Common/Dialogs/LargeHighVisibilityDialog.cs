namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A high visibility dialog for larger content, such as forms with lists.
    /// </summary>
    public class LargeHighVisibilityDialog : HighVisibilityDialog
    {
        public LargeHighVisibilityDialog()
        {
            MinWidth = 500;
        }
    }
}
