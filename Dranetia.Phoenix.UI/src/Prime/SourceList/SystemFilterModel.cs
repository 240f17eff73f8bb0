/*
 * Holds an id, name and aggregation flag for a system filter entry, and shows its name as its
 * text.
 */
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class SystemFilterModel
    {
        /// <summary>
        /// Entries built this way are aggregated unless the caller says otherwise.
        /// </summary>
        public SystemFilterModel(string id, string name, bool isAggregated = true)
        {
            Id = id;
            Name = name;
            IsAggregated = isAggregated;
        }

        public SystemFilterModel(SystemModel system)
        {
            Id = system.SystemId;
            Name = system.Name;
            // A filter made from a single system is never aggregated.
            IsAggregated = false;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsAggregated { get; set; }

        public override string ToString()
        {
            // Controls that display the object as text show its Name.
            return Name;
        }
    }
}
