// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kind and id of a referenced resource.
namespace Dranetia.Serenity.Resources
{
    public class SerResourceRef
    {
        public SerResourceRef()
        {
        }

        public SerResourceRef(string id, string type)
        {
            Type = type;
            Id = id;
        }

        public string Type { get; set; }
        public string Id { get; set; }
    }
}
