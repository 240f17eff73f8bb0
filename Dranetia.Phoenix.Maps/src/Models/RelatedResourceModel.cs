using System.Diagnostics;
using Dranetia.Phoenix.Common;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Maps.Models
{
    /// <summary>
    /// A container for a Map's related resource (AccessPoint, DataSource, etc.)
    /// </summary>
    [DebuggerDisplay("{ResourceType} - {Name}")]
    public class RelatedResourceModel : NotifyPropertyChangedBase
    {
        private int? _number;
        private string _name;

        /// <summary>
        /// Instantiates a <see cref="RelatedResourceModel"/>
        /// </summary>
        /// <param name="id">Id of the resource</param>
        /// <param name="resourceType">Type of the resource</param>
        public RelatedResourceModel(string id, MapResourceType resourceType)
            : this(id, resourceType, null, null)
        {
        }

        /// <summary>
        /// Instantiates a <see cref="RelatedResourceModel"/>
        /// </summary>
        /// <param name="id">Id of the resource</param>
        /// <param name="resourceType">Type of the resource</param>
        /// <param name="number">Number of the resource</param>
        /// <param name="name">Name of the resource</param>
        public RelatedResourceModel(string id, MapResourceType resourceType, int? number, string name)
        {
            Id = id;
            ResourceType = resourceType;
            Number = number;
            Name = name;
        }

        /// <summary>
        /// Id of the resource
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Type of the resource
        /// </summary>
        public MapResourceType ResourceType { get; }

        /// <summary>
        /// The resource this model is associated with
        /// </summary>
        public ISerResourceBase Resource { get; set; }

        /// <summary>
        /// Optional: number of the resource, when available
        /// </summary>
        public int? Number
        {
            get => _number;
            // Raises change notification only when the value actually differs.
            set => Set(ref _number, value);
        }

        /// <summary>
        /// Optional: name of the resource, when available
        /// </summary>
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }
    }
}
