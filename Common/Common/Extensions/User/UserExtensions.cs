namespace Dranetia.Phoenix.Common.Extensions.User
{
    public static class UserExtensions
    {
        /// <summary>
        /// The user name of a UPN or account name: "jane@site.local" and "SITE\jane" both give "jane".
        /// </summary>
        public static string UpnToUserName(this string upn)
        {
            if (string.IsNullOrEmpty(upn))
            {
                return upn;
            }

            var at = upn.IndexOf('@');
            var name = at >= 0 ? upn.Substring(0, at) : upn;
            var slash = name.LastIndexOf('\\');
            return slash >= 0 ? name.Substring(slash + 1) : name;
        }

        /// <summary>
        /// The user as a tooltip shows it: "First Last (name)", or the name alone when the user has
        /// no first or last name; null for no user.
        /// </summary>
        public static string GetTooltip(this Dranetia.Phoenix.Interfaces.User.IEmployeeInfo user)
        {
            if (user == null)
            {
                return null;
            }

            var fullName = string.Join(" ", new[] { user.FirstName, user.LastName }).Trim();
            return string.IsNullOrEmpty(fullName) ? user.Name : string.Format("{0} ({1})", fullName, user.Name);
        }
    }
}
