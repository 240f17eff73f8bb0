using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Shared.Messages
{
    /// <summary>
    /// Sent when the user has replaced an expired password, so the login runs again with the new one.
    /// </summary>
    public class ExpiredPasswordChangedMessage
    {
        public ExpiredPasswordChangedMessage(IHaveMaskedText newPassword, string userName)
        {
            NewPassword = newPassword;
            UserName = userName;
        }

        public IHaveMaskedText NewPassword { get; }

        public string UserName { get; }
    }
}
