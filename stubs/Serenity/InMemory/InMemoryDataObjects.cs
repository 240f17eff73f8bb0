// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client data objects a user sees on an in-memory system.
using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Requests;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryDataObjects : SerCollectionBase<SerDataObject>, ISerDataObjects
    {
        private readonly SerSystemData _system;
        private readonly SerUser _user;

        /// <summary>
        /// The user's own objects and those without owner, of the given client type (any when null).
        /// </summary>
        public InMemoryDataObjects(SerSystemData system, SerUser user, string clientType)
        {
            _system = system;
            _user = user;
            lock (system.DataObjects)
            {
                Items = system.DataObjects
                    .Where(d => (clientType == null || d.ClientType == clientType) && (string.IsNullOrEmpty(d.Owner) || user.IsSameAs(d.Owner)))
                    .Select(d => (SerDataObject)d.ViewFor(user))
                    .ToList();
            }
        }

        /// <summary>
        /// Keeps a new object owned by the signed-in user; a global one has no owner, so every user sees it.
        /// </summary>
        public Task<bool> AddDataObjectAsync(SerNewDataObjectRequest request)
        {
            var dataObject = new InMemoryDataObject
            {
                Id = Guid.NewGuid().ToString(),
                ClientType = request.ClientType,
                Data = request.Data,
                Owner = request.Global ? null : _user.Name,
                System = _system,
                User = _user
            };
            lock (_system.DataObjects)
            {
                _system.DataObjects.Add(dataObject);
            }
            Items.Add(dataObject.ViewFor(_user));
            return Task.FromResult(true);
        }
    }
}
