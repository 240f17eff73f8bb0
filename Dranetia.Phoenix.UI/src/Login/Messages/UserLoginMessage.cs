/*
 * MVVM Light message that announces a login by carrying the Serenity system and user. Both are set
 * once in the constructor and read-only afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login.Messages
{
    public class UserLoginMessage : MessageBase
    {
        #region PROPERTIES

        public ISerSystem SerenitySystem { get; private set; }

        public ISerUser SerenityUser { get; private set; }

        #endregion

        #region Constructor
        public UserLoginMessage(ISerSystem serenitySystem, ISerUser serenityUser)
        {
            SerenitySystem = serenitySystem;
            SerenityUser = serenityUser;
        }
        #endregion

        #region TEXT
        public override string ToString()
        {
            // SerenitySystem.Name is read directly, so the message must be built with a non-null
            // system before ToString is called.
            return $"{nameof(UserLoginMessage)}: System={SerenitySystem.Name}, User={SerenityUser}";
        }
        #endregion
    }
}
