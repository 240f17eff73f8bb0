// Stand-in for the video management server's client SDK (Dranetia.Serenity): a user of a system.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerUser : Dranetia.Phoenix.Interfaces.User.IEmployeeInfo
    {
        string UPN { get; }
        string FriendlyName { get; }
        string Domain { get; }
        bool IsDomainLocal { get; }
        bool IsLocalAdmin { get; }
        bool HasAdministratorRole { get; }
        DateTime PasswordExpiration { get; }
        bool CanChangePassword();
        Task ChangePassword(string currentPassword, string newPassword);
        bool IsSameAs(string userRepresentation);
        Task<bool> HasAddPrivateTagPermission();
        Task<bool> HasAddPublicTagPermission();
        Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create);
        Task<ISerUserAccount> GetUserAccountAsync();
        Task AddNewFolderTag(string name, string parentId = null);
    }
}
