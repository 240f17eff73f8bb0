/*
 * User model that builds a display name and a tooltip from either of two user-info shapes or from
 * a bare name, and may hold a list of role models. Every constructor sends the name through
 * SetName. SetName prefers "first last" and falls back to the account name converted by
 * UpnToUserName. Only the first constructor passes a system name, which is appended in
 * parentheses.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Interfaces.Tooltip;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class IxmeriaUserModel : UserModel, IHaveTooltip
    {
        private string _name;
        private string _tooltip;
        private List<RoleModel> _roles;

        public IxmeriaUserModel(ISerUserInfo serUserInfo, string systemName)
        {
            if (serUserInfo != null)
            {
                SetName(serUserInfo.FirstName, serUserInfo.LastName, serUserInfo.Name, systemName);
                SetTooltip(serUserInfo);
            }

            // Roles is set to null for this source, so consumers must cope with a missing role
            // list.
            Roles = null;
        }

        public IxmeriaUserModel(ISerUser serUser, IList<ISerRole> serRoles)
        {
            if (serUser != null)
            {
                SetName(serUser.FirstName, serUser.LastName, serUser.Name);
                SetTooltip(serUser);
            }

            // A null role list leaves Roles null, while an empty list gives an empty Roles; each
            // role is wrapped in a new IxmeriaRoleModel.
            if (serRoles != null)
            {
                var roles = new List<RoleModel>();
                foreach (var serRole in serRoles)
                {
                    roles.Add(new IxmeriaRoleModel(serRole));
                }
                Roles = roles;
            }
        }

        public IxmeriaUserModel(string name, List<RoleModel> roles)
        {
            SetName(null, null, name);
            Roles = roles;
        }

        private void SetName(string firstName, string lastName, string name, string systemName = null)
        {
            // Example: first "Ann" with last null gives "Ann". When both are null the
            // interpolation gives a single space, which Trim turns into an empty string, so the
            // fallback to the account name runs.
            var fullName = $"{firstName} {lastName}".Trim();
            if (fullName.IsNullOrEmpty())
                fullName = name.UpnToUserName();

            if (!systemName.IsNullOrEmpty())
                Name = $"{fullName} ({systemName})";
            else
                Name = fullName;
        }

        private void SetTooltip(IEmployeeInfo employee)
        {
            _tooltip = employee.GetTooltip();
        }

        public string GetTooltip(string tooltip = "")
        {
            return _tooltip;
        }

        public string Name
        {
            get { return _name; }
            private set { Set(ref _name, value); }
        }

        public List<RoleModel> Roles
        {
            get { return _roles; }
            private set { Set(ref _roles, value); }
        }
    }
}
