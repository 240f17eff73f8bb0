/*
 * MVVM Light message that carries the saved multi-system username and gives it a text form for
 * logging.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login.Messages
{
    public class MsaCredentialsUpdatedMessage : MessageBase
    {
        #region PROPERTIES

        public string MsaSavedUsername { get; set; }

        #endregion

        #region Constructor

        public MsaCredentialsUpdatedMessage(string msaSavedUsername)
        {
            MsaSavedUsername = msaSavedUsername;
        }
        #endregion

        #region TEXT
        public override string ToString()
        {
            // A null or empty username prints No String in place of the name, so the text is never
            // left blank.
            var username = !string.IsNullOrEmpty(MsaSavedUsername) ? "Current-Saved-MsaUsername=" + MsaSavedUsername : "No String";
            return $"MsaCredentialsUpdatedMessage: {username}";
        }
        #endregion
    }
}
