// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new export to create on a system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Resources
{
    public class SerNewExport : ISerNewExport
    {
        public string SystemId { get; set; }
        public string OriginSystemId { get; set; }
        public string Name { get; set; }
        public string Format { get; set; }
        public string Protect { get; set; }
        public ISerenityClient Client { get; set; }
        public List<ISerNewExportClip> Export_Clips { get; set; } = new List<ISerNewExportClip>();
    }
}
