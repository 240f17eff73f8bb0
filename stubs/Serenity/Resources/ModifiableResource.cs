// Stand-in for the video management server's client SDK (Dranetia.Serenity): a resource whose fields the user may change.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public abstract class ModifiableResource : IModifiableResource
    {
        public virtual bool CanEdit => false;
    }
}
