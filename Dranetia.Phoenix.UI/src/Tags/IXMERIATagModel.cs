/*
 * Wraps an ISerTag as a tag model: the ISerTag constructor calls Populate, which copies name, ID,
 * owner UPN and folder flag and works out the public and ownership flags. SerTag and Owner are
 * kept for the OwnerFriendlyName and ToolTip overrides, which fall back to base values when these
 * are absent.
 */
namespace Dranetia.Phoenix.UI.Tags
{
    using Dranetia.Phoenix.Common.Components.TagSelector;
    using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Serenity.Interfaces;

    public class IXMERIATagModel : TagModel
    {
        public IXMERIATagModel()
        {

        }

        /// <summary>
        /// Populate is virtual and runs from this constructor, so an override in a derived class
        /// executes before the derived constructor body.
        /// </summary>
        public IXMERIATagModel(ISerTag serTag)
        {
            this.Populate(serTag);
        }

        public ISerTag SerTag { get; private set; }

        public IxmeriaUserModel Owner { get; private set; }

        public override string OwnerFriendlyName
        {
            get
            {
                return this.Owner != null ? this.Owner.Name : base.OwnerFriendlyName;
            }
        }

        public override string ToolTip
        {
            get
            {
                return this.SerTag?.Owner.GetTooltip() ?? this.ViewOwnerName;
            }
        }

        protected virtual void Populate(ISerTag serTag)
        {
            this.SerTag = serTag;
            this.OwnerUPN = serTag.OwnerUPN;
            this.IsPublic = string.IsNullOrEmpty(this.OwnerUPN);
            this.IsFolderTag = serTag.Folder;
            this.Name = serTag.Name;
            this.ID = serTag.ID;

            if (serTag.Site != null)
            {
                // When OwnerUPN is null the right side is null, so IsOwner is false unless the
                // compared name is null too.
                this.IsOwner = serTag.Site.Username == this.OwnerUPN?.UpnToUserName();
            }
            else if (serTag.Owner != null)
            {
                this.IsOwner = serTag.Owner.Name == this.OwnerUPN?.UpnToUserName();
            }
            else
            {
                this.IsOwner = false;
            }

            this.IsOwnedByAnotherUser = this.IsPrivate && !this.IsOwner;
            this.Owner = serTag.Owner != null ? new IxmeriaUserModel(serTag.Owner, null) : null;
        }
    }
}
