namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// A window that a view model can close, setting its dialog result first.
    /// </summary>
    public interface ICloseable
    {
        bool? DialogResult { get; set; }

        void Close();
    }
}
