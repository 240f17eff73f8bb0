/*
 * Wraps the user of a data session as an observable model. One constructor builds an
 * IxmeriaUserModel from raw user and role data, and the other takes a ready UserModel. Assigning
 * User raises change notification through Set.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Serenity.Interfaces;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataSessionModel : SeObservableObject
    {
        private UserModel _user;

        public DataSessionModel(ISerDataSession serDataSession, ISerUser serUser, IList<ISerRole> serRoles)
        {
            // With a null serUser, User stays null.
            if (serUser != null)
            {
                User = new IxmeriaUserModel(serUser, serRoles);
            }
        }

        public DataSessionModel(UserModel user)
        {
            User = user;
        }

        #region Public Properties

        /// <summary>
        /// User model associated with a session
        /// </summary>
        public UserModel User
        {
            get { return _user; }
            private set { Set(ref _user, value, nameof(User)); }
        }

        #endregion Public Properties
    }
}
