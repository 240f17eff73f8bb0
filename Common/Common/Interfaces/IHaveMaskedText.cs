namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// A field whose text (a password) is masked on screen.
    /// </summary>
    public interface IHaveMaskedText
    {
        string MaskedText { get; }

        void Clear();

        /// <summary>
        /// Puts the keyboard focus in the field.
        /// </summary>
        void SetFocus();

        /// <summary>
        /// True once the text was changed since the field was filled or cleared.
        /// </summary>
        bool IsPasswordChanged { get; }

        /// <summary>
        /// Marks the field as a required one that is still missing (or not).
        /// </summary>
        void UpdateIsWarningMode(bool isWarningMode);
    }
}
