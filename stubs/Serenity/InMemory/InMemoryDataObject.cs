// Stand-in for the video management server's client SDK (Dranetia.Serenity): a client data object held by an in-memory system; saving keeps its data there, deleting removes it.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;
using Newtonsoft.Json;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryDataObject : SerDataObject
    {
        [JsonIgnore]
        internal SerSystemData System { get; set; }

        [JsonIgnore]
        internal SerUser User { get; set; }

        /// <summary>
        /// Only its owner (or an administrator) may change a data object.
        /// </summary>
        public override bool CanEdit => User != null && (User.HasAdministratorRole || string.IsNullOrEmpty(Owner) || User.IsSameAs(Owner));

        public override Task<SerenityResponse> SaveAsync()
        {
            if (System == null || !CanEdit)
            {
                return Task.FromResult(new SerenityResponse(false, "Not allowed", this));
            }
            lock (System.DataObjects)
            {
                var held = System.DataObjects.Find(d => d.Id == Id);
                if (held == null)
                {
                    System.DataObjects.Add(this);
                }
                else if (!ReferenceEquals(held, this))
                {
                    held.Data = Data;
                }
            }
            return Task.FromResult(new SerenityResponse(true, null, this));
        }

        public override Task<bool> DeleteAsync()
        {
            if (System == null || !CanEdit)
            {
                return Task.FromResult(false);
            }
            lock (System.DataObjects)
            {
                return Task.FromResult(System.DataObjects.RemoveAll(d => d.Id == Id) > 0);
            }
        }

        /// <summary>
        /// The object as the given user sees it.
        /// </summary>
        internal InMemoryDataObject ViewFor(SerUser user)
        {
            return new InMemoryDataObject { Id = Id, ClientType = ClientType, Data = Data, Owner = Owner, System = System, User = user };
        }
    }
}
