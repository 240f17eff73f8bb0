/*
 * Role model whose display text, from both ToString and ToUserFriendlyString, is simply its Name;
 * it is built either from a role object or from a plain name.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class IxmeriaRoleModel : RoleModel, IUserFriendlyString
    {
        public IxmeriaRoleModel(ISerRole serRole)
        {
            // A null role leaves Name unassigned instead of throwing.
            if (serRole != null)
                Name = serRole.Name;
        }

        public IxmeriaRoleModel(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return ToUserFriendlyString();
        }

        public string ToUserFriendlyString()
        {
            return Name;
        }
    }
}
