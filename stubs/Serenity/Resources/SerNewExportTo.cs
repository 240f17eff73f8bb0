// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new export written to another location.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Resources
{
    public class SerNewExportTo : ISerNewExportTo
    {
        public string Name { get; set; }
        public string Format { get; set; }
        public string Protect { get; set; }
        public ISerenityClient Client { get; set; }
        public ISerExportLocation AlternateLocation { get; set; }
        public List<ISerNewExportClip> ExportClips { get; set; } = new List<ISerNewExportClip>();
    }
}
