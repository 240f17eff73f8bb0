namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// A field whose text (a password) is masked on screen.
    /// </summary>
    public interface IHaveMaskedText
    {
        string MaskedText { get; }
    }
}
