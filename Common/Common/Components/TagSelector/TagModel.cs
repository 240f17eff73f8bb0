using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Components.TagSelector
{
    /// <summary>
    /// A tag: its name, whether it is public or owned by a user, and whether it is a folder tag.
    /// </summary>
    public class TagModel : SeObservableObject, ITagModel, ISortableTag
    {
        private string _name;

        public string ID { get; set; }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// The owner's UPN; empty for a public tag.
        /// </summary>
        public string OwnerUPN { get; set; }

        public bool IsPublic { get; set; }

        public bool IsPrivate => !IsPublic;

        public bool IsFolderTag { get; set; }

        public bool IsNotFolderTag => !IsFolderTag;

        public bool IsOwner { get; set; }

        public bool IsOwnedByAnotherUser { get; set; }

        public virtual string OwnerFriendlyName => OwnerUPN.UpnToUserName();

        /// <summary>
        /// The owner as lists show it: none for a public tag.
        /// </summary>
        public string ViewOwnerName => IsPublic ? string.Empty : OwnerFriendlyName;

        public virtual string ToolTip => ViewOwnerName;

        public override string ToString()
        {
            return Name;
        }
    }
}
