// Stand-in for the video management server's client SDK (Dranetia.Serenity): the fields of a monitor before or after a change.
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorChanges
    {
        public int? Number { get; set; }
        public string Name { get; set; }
        public int? MaximizedCell { get; set; }
        public string Layout { get; set; }

        public override bool Equals(object obj) => obj is SerMonitorChanges other && Number == other.Number && Name == other.Name &&
                                                   MaximizedCell == other.MaximizedCell && Layout == other.Layout;

        public override int GetHashCode() => Number.GetHashCode() ^ (Name?.GetHashCode() ?? 0);
    }
}
