// Stand-in for the video management server's client SDK (Dranetia.Serenity): the fields of a monitor before or after a change.
namespace Dranetia.Serenity.Resources
{
    public class SerMonitorChanges
    {
        public int? Number { get; set; }
        public string Name { get; set; }
        public int? MaximizedCell { get; set; }
        public string Layout { get; set; }
    }
}
