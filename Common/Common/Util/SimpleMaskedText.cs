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

        public bool IsWarningMode { get; private set; }

        public void Clear()
        {
            MaskedText = string.Empty;
        }

        public void SetFocus()
        {
        }

        public void UpdateIsWarningMode(bool isWarningMode)
        {
            IsWarningMode = isWarningMode;
        }
    }
}
