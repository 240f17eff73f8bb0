namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Whether the workspace edit window creates a workspace or edits one.
    /// </summary>
    public enum EditMode
    {
        Add,
        Edit
    }
}
