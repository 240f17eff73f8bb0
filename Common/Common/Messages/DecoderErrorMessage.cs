namespace Dranetia.Phoenix.Common.Messages
{
    /// <summary>
    /// Sent when a decoder reports an error that the user is shown.
    /// </summary>
    public class DecoderErrorMessage
    {
        public DecoderErrorMessage(string text, string errorDetailText = null)
        {
            Text = text;
            ErrorDetailText = errorDetailText;
        }

        public string Text { get; }

        public string ErrorDetailText { get; }
    }
}
