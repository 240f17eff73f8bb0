using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// Groups same-named IXMERIATagModels for group operations; Tags must not be empty before Name or
    /// the flags are read.
    /// </summary>
    public class CollapsedIXMERIATagsModel: IFilterableTag, ISortableTag, ITagModel
    {
        private IList<IXMERIATagModel> _tags;
        /// <summary>
        /// So group operations can be performed, each IXMERIATagModel of a tag with the same name
        /// is placed in a collection.  This collection is it's location.
        /// </summary>
        public IList<IXMERIATagModel> Tags { get => _tags; set => _tags = value; }

        public CollapsedIXMERIATagsModel()
        {
            // Initialize the Tags collection to create new collection on the heap
            _tags = new List<IXMERIATagModel>();
        }

        public string ToolTip 
        {
            get
            {
                // Member tooltips joined by commas, for example "x" and "y" give "x,y".
                IList<string> tooltips = Tags.Select(t => t.ToolTip).ToList();
                return string.Join(",", tooltips);
            }
        }

        public bool IsOwnedByAnotherUser
        {
            get
            {
                // The flags reflect the first member only, so members are assumed to agree on
                // them.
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

        /// <summary>
        /// Tags[0] throws on an empty group, so ToString and sorting by name throw too.
        /// </summary>
        public string Name
        {
            get
            {
                return Tags[0].Name;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public string ViewOwnerName
        {
            get
            {
                IList<string> userNames = Tags.Select(t => t.ViewOwnerName).ToList();
                return string.Join(",", userNames);
            }
        }
    }
}
