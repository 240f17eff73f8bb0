/*
 * Shows a set of same-named ManageTagModel entries as one tag, so tag lists can display and act on
 * them together. CanDelete, CanUnlink and CanLink are true when any member allows the action. Name
 * and the ownership and visibility flags come from the first member only. ToolTip, ViewOwnerName
 * and IDs gather every member's value, so an operation can reach each underlying tag.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tags
{
    public class CollapsedManageTagsModel : SeObservableObject, IFilterableTag, ISortableTag, IManageTagModel, ITagModel
    {
        /// <summary>
        /// Only assigning a new list raises a change notice; adding or removing items inside the
        /// list raises none here.
        /// </summary>
        private IList<ManageTagModel> _tags;
        /// <summary>
        /// A collection of ManageTagModels.
        /// </summary>
        public IList<ManageTagModel> Tags { get => _tags; set { _tags = value; NotifyPropertyChanged("Tags"); } }

        public CollapsedManageTagsModel()
        {
            // Initialize the Tags collection to create new collection on the heap
            _tags = new List<ManageTagModel>();
        }

        /// <summary>
        /// True if at least one member can be deleted; for example, three members where only one
        /// has CanDelete set give true, and an empty list gives false.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (Tags.Any(t => t.CanDelete))
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanUnlink
        {
            get
            {
                if (Tags.Any(t => t.CanUnlink))
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanLink
        {
            get
            {
                if (Tags.Any(t => t.CanLink))
                {
                    return true;
                }

                return false;
            }
        }

        public string ToolTip
        {
            get
            {
                IList<string> tooltips = Tags.Select(t => t.ToolTip).ToList();
                return string.Join(",", tooltips);
            }
        }

        public string ViewOwnerName
        {
            get
            {
                IList<string> userNames = Tags.Select(t => t.ViewOwnerName).ToList();
                return string.Join(",", userNames);
            }
        }

        public string Name
        {
            get
            {
                // Tags must hold at least one entry before this or any flag below is read, since
                // each takes the first member as standing for the whole group.
                return Tags[0].Name;
            }
        }

        public IList<string> IDs
        {
            get
            {
                // One ID per member, in the same order as Tags, read from each member's SerTag.
                return Tags.Select(c => c.SerTag.ID).ToList();
            }
        }

        public bool IsOwnedByAnotherUser
        {
            get
            {
                return Tags[0].IsOwnedByAnotherUser;
            }
        }

        public bool IsPublic
        {
            get
            {
                return Tags[0].IsPublic;
            }
        }

        public bool IsPrivate
        {
            get
            {
                return Tags[0].IsPrivate;
            }
        }

        public bool IsOwner
        {
            get
            {
                return Tags[0].IsOwner;
            }
        }

        public bool IsFolderTag
        {
            get { return Tags[0].IsFolderTag; }
        }
        public bool IsNotFolderTag
        {
            get { return Tags[0].IsNotFolderTag; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
