// Stand-in for the video management server's client SDK (Dranetia.Serenity): a user held by an in-memory system.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;
using Dranetia.Serenity.Resources.Requests;

namespace Dranetia.Serenity.Resources
{
    public class SerUser : ISerUser, ISerResourceBase
    {
        public const string ADMINISTRATOR_ROLE = "Administrator";

        public string Name { get; set; }
        [JsonProperty]
        internal string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Domain { get; set; }
        public bool IsLocalAdmin { get; set; }
        public DateTime PasswordExpiration { get; set; } = DateTime.MaxValue;
        public List<string> Roles { get; set; } = new List<string>();

        public string UPN => string.IsNullOrEmpty(Domain) ? Name : $"{Name}@{Domain}";
        public string FriendlyName => string.IsNullOrWhiteSpace(FirstName + LastName) ? Name : $"{FirstName} {LastName}".Trim();
        public bool IsDomainLocal => string.IsNullOrEmpty(Domain);
        public bool HasAdministratorRole => Roles.Any(r => r.StartsWith(ADMINISTRATOR_ROLE, StringComparison.OrdinalIgnoreCase));

        public bool CanChangePassword() => !IsLocalAdmin;

        /// <summary>
        /// Replaces the password when the old one is right and the user may change it.
        /// </summary>
        public Task ChangePassword(string currentPassword, string newPassword)
        {
            if (!CanChangePassword() || currentPassword != Password)
            {
                return Task.FromException(new SerenityException(global::System.Net.HttpStatusCode.Forbidden, SerenityCode.Unauthorized, "Invalid user name or password"));
            }
            Password = newPassword;
            PasswordExpiration = DateTime.MaxValue;
            return Task.CompletedTask;
        }

        public bool IsSameAs(string userRepresentation)
        {
            return string.Equals(userRepresentation, Name, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(userRepresentation, UPN, StringComparison.OrdinalIgnoreCase);
        }

        internal bool Matches(string name, string password)
        {
            return IsSameAs(name) && password != null && password == Password;
        }

        public Task<bool> HasAddPrivateTagPermission() => Task.FromResult(true);

        public Task<bool> HasAddPublicTagPermission() => Task.FromResult(HasAdministratorRole);

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        /// <summary>
        /// The user as a resource of its system (an error about the account carries it).
        /// </summary>
        [JsonIgnore]
        public string Type => "user";

        [JsonIgnore]
        public string SystemId => System?.Id;

        [JsonIgnore]
        public string SystemName => System?.Name;

        [JsonIgnore]
        public Version ApiVersion => Version.TryParse(System?.Version, out var version) ? version : null;

        [JsonIgnore]
        public Interfaces.Transport.ISerenityClient Client => null;

        /// <summary>
        /// The user's data objects of the client type; with create, an empty one is made when there is none.
        /// </summary>
        public async Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create)
        {
            if (System == null)
            {
                return null;
            }
            var dataObjects = new InMemoryDataObjects(System, this, clientType);
            if (create && dataObjects.Items.Count == 0)
            {
                await dataObjects.AddDataObjectAsync(new SerNewDataObjectRequest(clientType, "{}"));
            }
            return dataObjects;
        }

        public Task<ISerUserAccount> GetUserAccountAsync() => Task.FromResult<ISerUserAccount>(null);

        /// <summary>
        /// Adds a folder tag owned by this user to the user's system.
        /// </summary>
        public async Task AddNewFolderTag(string name, string parentId = null)
        {
            var tag = new SerTag { Name = name, Folder = true, ParentId = parentId, OwnerUPN = UPN, System = System };
            if (!(await tag.SaveAsync()).IsSuccess)
            {
                throw new InvalidOperationException($"Folder tag \"{name}\" was not added");
            }
        }

        public override string ToString() => Name;
    }
}
