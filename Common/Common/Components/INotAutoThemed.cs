namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Marks a control that sets its own colours and is left alone by automatic theming.
    /// </summary>
    public interface INotAutoThemed
    {
    }
}
