namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// A window told when the helper that places the windows on the screens has placed it.
    /// </summary>
    public interface IMoveWindowHelperCallback
    {
        void MoveWindowHelperCompleted();
    }
}
