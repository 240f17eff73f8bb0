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

        public override string ToString()
        {
            return Name;
        }
    }
}
