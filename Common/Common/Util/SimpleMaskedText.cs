using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// A password held in a plain string, for the places that pass one on without a password box.
    /// </summary>
    public class SimpleMaskedText : IHaveMaskedText
    {
        public SimpleMaskedText(string maskedText)
        {
            MaskedText = maskedText;
        }

        public string MaskedText { get; private set; }

        /// <summary>
        /// A given password counts as entered.
        /// </summary>
        public bool IsPasswordChanged => true;

        public void Clear()
        {
            MaskedText = string.Empty;
        }

        public void SetFocus()
        {
        }

        /// <summary>
        /// A plain string has no field to mark.
        /// </summary>
        public void UpdateIsWarningMode(bool isWarningMode)
        {
        }
    }
}
