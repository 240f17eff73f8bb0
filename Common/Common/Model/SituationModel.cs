namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A situation (event) type of a system: its display name, its type and the type that ends it.
    /// </summary>
    public class SituationModel
    {
        public SituationModel(string name, string eventType, string oppositeEventType)
        {
            Name = name;
            EventType = eventType;
            OppositeEventType = oppositeEventType;
        }

        public string Name { get; }

        public string EventType { get; }

        public string OppositeEventType { get; }

        /// <summary>
        /// The name shown to users.
        /// </summary>
        public string UserFriendlyName => Name ?? EventType ?? string.Empty;

        /// <summary>
        /// The category the event type names first ("analytics/..." counts as ANALYTIC).
        /// </summary>
        public SituationType Type
        {
            get
            {
                var category = EventType?.Split('/')[0].ToUpperInvariant() ?? string.Empty;
                if (category.StartsWith("ANALYTIC", System.StringComparison.Ordinal))
                {
                    return SituationType.ANALYTIC;
                }
                return System.Enum.TryParse(category, out SituationType type) ? type : SituationType.UNKNOWN;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
