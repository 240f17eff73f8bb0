// Stand-in for the video management server's client SDK (Dranetia.Serenity): a reference to a resource, as an error names it.
namespace Dranetia.Serenity.Resources
{
    public class SerResourceResourceRef : SerResourceBase
    {
        public override string Type { get; set; } = "Resource.ResourceRef";
        public SerResourceRef Value { get; set; }
    }
}
