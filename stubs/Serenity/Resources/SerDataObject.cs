// Stand-in for the video management server's client SDK (Dranetia.Serenity): a client data object (JSON the client stores on the system for a user).
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerDataObject : ISerDataObject
    {
        protected string _owner;

        public string Id { get; set; }
        public string ClientType { get; set; }
        public string Data { get; set; }

        public virtual string Owner
        {
            get => _owner;
            set => _owner = value;
        }

        public virtual bool CanEdit => false;

        /// <summary>
        /// A data object not held by any system cannot be saved.
        /// </summary>
        public virtual Task<SerenityResponse> SaveAsync()
        {
            return Task.FromResult(new SerenityResponse(false, "Not held by a system", this));
        }

        public virtual Task<bool> DeleteAsync()
        {
            return Task.FromResult(false);
        }
    }
}
