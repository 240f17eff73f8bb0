#region using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Encryption;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.UI.Login.Converters;
using Dranetia.Phoenix.UI.Util.LocalDataObjects;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using SerLimit = Dranetia.Serenity.Resources.SerLimit;

#endregion

namespace Dranetia.Phoenix.UI.Login
{
	/// <summary>
	/// Class for local user used by IMP
	/// </summary>
	public abstract class VirtualUser : Dranetia.Serenity.Interfaces.ISerUser, IEmployeeInfo, Dranetia.Serenity.Interfaces.IModifiableResource,
		Dranetia.Serenity.Interfaces.ISerResourceBase
	{
		protected VirtualUser(string userName, string firstName, string lastName, string domain, bool localAdmin)
		{
			Name = userName;
			FirstName = firstName;
			LastName = lastName;
			Domain = domain;
			IsLocalAdmin = localAdmin;
		}

		public bool CanDelete
		{
			get { return false; }
		}

		public bool CanEdit
		{
			get { return false; }
		}

		public string Domain { get; }

		public string EmployeeId
		{
			get { return string.Empty; }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public string Id
		{
			get { return string.Empty; }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public string FirstName { get; set; }

		public string FriendlyName => Name;

		public bool IsDomainLocal => false;
		public bool IsLocalAdmin { get; }

		public string LastName { get; set; }

		public string Name { get; set; }

		public bool HasAdministratorRole => false;

		public bool HasAdminPermission => false;

		public string Note
		{
			get { return string.Empty; }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public DateTime PasswordExpiration => DateTime.MaxValue;

		public string PhoneNumber => string.Empty;

		public List<SerPhoneNumber> PhoneNumbers
		{
			get { return new List<SerPhoneNumber>(); }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public List<Dranetia.Serenity.Interfaces.ISerRole> Roles => new List<Dranetia.Serenity.Interfaces.ISerRole>();

		public string UPN => Name;

		public string Email
		{
			get { return string.Empty; }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public bool IsRestrictedUser => true;
		public Dranetia.Serenity.Interfaces.ISerUserAccount UserAccount { get { throw new NotImplementedException(); } }
		public string Type
		{
			get { throw new NotImplementedException(); }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public Dictionary<string, string> Links
		{
			get { throw new NotImplementedException(); }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public Dictionary<string, SerLimit> Limits
		{
			get { throw new NotImplementedException(); }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public Version ApiVersion => SerConstants.SERENITY_VERSION_53;

		public Dranetia.Serenity.Interfaces.Transport.ISerenityClient Client
		{
			get { throw new NotImplementedException(); }
			// ReSharper disable once ValueParameterNotUsed
			// ReSharper disable once UnusedParameter.Local
			set { throw new NotImplementedException(); }
		}

		public string OriginSystemId => string.Empty;

		public string SystemId => string.Empty;

		public string SystemName => string.Empty;

		/// <summary>
		/// Add a new tag for this user
		/// </summary>
		/// <param name="name"></param>
		/// <param name="isPublic"></param>
		/// <param name="relatedDataSources"></param>
		/// <returns></returns>
		public Task AddNewTag(string name, bool isPublic, IList<Dranetia.Serenity.Interfaces.ISerDataSource> relatedDataSources)
		{
			throw new NotImplementedException();
		}

		public bool CanChangePassword()
		{
			return false;
		}

		/// <summary>
		/// Change the password for this user
		/// </summary>
		/// <param name="newPassword"></param>
		/// <param name="changePassword"></param>
		/// <returns></returns>
		public Task<SerenityResponse> ChangePassword(string newPassword, bool changePassword)
		{
			throw new NotImplementedException();
		}

		public Task ChangePassword(string currentPassword, string newPassword)
		{
			throw new NotImplementedException();
		}

		public Task<bool> DeleteAsync()
		{
			return Task.FromResult(false);
		}

		public Task<IList<Dranetia.Serenity.Interfaces.ISerRole>> GetRolesAsync()
		{
			throw new NotImplementedException();
		}

		public Task<ISerDataObjects> GetSerDataObjectsAsync()
		{
			return Task.FromResult<ISerDataObjects>(LocalDataObjectFile.GetDataObjects());
		}

		public Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create)
		{
			return Task.FromResult<ISerDataObjects>(LocalDataObjectFile.GetDataObjects(clientType, create, Name));
		}

		public Task<Dranetia.Serenity.Interfaces.ISerUserAuth> GetUserAuthAsync()
		{
			throw new NotImplementedException();
		}

		private Task<Dranetia.Serenity.Interfaces.ISerUserAccount> GetUserAccountAsync()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the users tags.
		/// </summary>
		///
		/// <returns>The users tags.</returns>
		public Task<Dranetia.Phoenix.Common.Paging.IAsyncCollection<Dranetia.Serenity.Interfaces.ISerTag>> GetUserTags()
		{
			return Task.FromResult<Dranetia.Phoenix.Common.Paging.IAsyncCollection<Dranetia.Serenity.Interfaces.ISerTag>>(
				new Dranetia.Phoenix.Common.Paging.LocalAsyncCollection<Dranetia.Serenity.Interfaces.ISerTag>(new List<Dranetia.Serenity.Interfaces.ISerTag>(), 1));
		}

		/// <summary>
		/// Determines if the user has permission to add a private tag.
		/// </summary>
		///
		/// <returns>True if yes, false if not.</returns>
		public Task<bool> HasAddPrivateTagPermission()
		{
			return Task.FromResult(false);
		}

		/// <summary>
		/// Determines if the user has permission to add a public tag.
		/// </summary>
		///
		/// <returns>True if yes, false if not.</returns>
		public Task<bool> HasAddPublicTagPermission()
		{
			return Task.FromResult(false);
		}

		/// <summary>
		/// Determines if the user has permission to change the role for a user. Use the AssignableRoleListViewModel
		/// to find the specific roles that can be assigned.
		/// </summary>
		///
		/// <returns>True if yes, false if not.</returns>
		public bool HasChangeRolePermission()
		{
			throw new NotImplementedException();
		}

		public bool HasEditPermission()
		{
			throw new NotImplementedException();
		}

		public bool IsSameAs(string userRepresentation)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Saves the changes to the user.
		/// </summary>
		///
		/// <returns>Response message from the server.</returns>
		public Task<SerenityResponse> SaveAsync()
		{
			throw new NotImplementedException();
		}

		public bool HasDeletePermission()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Determines if the user has permission to add a folder tag.
		/// </summary>
		///
		/// <returns>True if yes, false if not.</returns>
		public Task<bool> HasAddFolderTagPermission()
		{
			return Task.FromResult(false);
		}

		/// <summary>
		/// Add a new folder tag for this user.
		/// </summary>
		///
		/// <param name="name">   The tag name.</param>
		/// <param name="parentId">The parent Id.</param>
		///
		/// <returns>A Task.</returns>
		public Task AddNewFolderTag(string name, string parentId = null)
		{
			throw new NotImplementedException();
		}
		Task<Dranetia.Serenity.Interfaces.ISerUserAccount> Dranetia.Serenity.Interfaces.ISerUser.GetUserAccountAsync()
		{
			throw new NotImplementedException();
		}

		public bool IsWritableFieldReadOnly(string propertyName)
		{
			throw new NotImplementedException();
		}

		public bool IsFieldSupported(string propertyName)
		{
			throw new NotImplementedException();
		}

		public Dranetia.Serenity.Interfaces.ISerLimit GetLimit(string propertyName)
		{
			throw new NotImplementedException();
		}

		public T GetDefaultValue<T>(string propertyName, T fallbackValue)
		{
			throw new NotImplementedException();
		}

		public Task<bool> HasAdminPermissionAsync()
		{
			throw new NotImplementedException();
		}

		public Task<bool> HasPermissionAsync(Dranetia.Serenity.Interfaces.PermissionId permissionID)
		{
			throw new NotImplementedException();
		}
	}
}
