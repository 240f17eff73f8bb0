namespace Dranetia.Phoenix.UI.Tags
{
    using Dranetia.Serenity.Interfaces;

    /// <summary>
    /// View/Edit tags model for more manage-specific data and functionality than
    /// <see cref="IXMERIATagModel"/>.
    /// </summary>
    /// <seealso cref="IXMERIATagModel" />
    /// <seealso cref="IFilterableTag" />
    public class ManageTagModel : IXMERIATagModel, IFilterableTag
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManageTagModel"/> class.
        /// </summary>
        /// <param name="serTag">The ser tag.</param>
        public ManageTagModel(ISerTag serTag) : base(serTag)
        {
        }

        /// <summary>
        /// Runs from the base constructor before this class's constructor body, so the permission
        /// flags are ready by the time construction returns.
        /// </summary>
        protected override void Populate(ISerTag serTag)
        {
            base.Populate(serTag);
            // Permission flags are copied once at population; later changes on the underlying tag
            // are not reflected here.
            this.CanDelete = serTag.CanDelete;
            this.CanUnlink = serTag.CanUnlink;
            this.CanLink = serTag.CanLink;
        }

        /// <summary>
        /// Gets a string representation of the system that owns this tag. Is null if the system name cannot be retrieved.
        /// </summary>
        public string Site => this.SerTag.Site?.Name;

        /// <summary>
        /// Determines if this tag may be deleted.
        /// </summary>
        public bool CanDelete { get; internal set; }

        /// <summary>
        /// Determines if this tag may be unlinked from resources.
        /// </summary>
        public bool CanUnlink { get; internal set; }
     
        /// <summary>
        /// Determines if tag can be linked to resources.
        /// </summary>
        public bool CanLink { get; private set; }

        /// <summary>
        /// Gets or sets the number of resources this tag is linked to. Can be null for counts we're unable to retrieve.
        /// </summary>
        public int? LinkedResourcesCount { get; internal set; }
    }
}
