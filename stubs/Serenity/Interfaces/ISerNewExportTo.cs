// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new export written to another location.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNewExportTo
    {
        string Name { get; set; }
        string Format { get; set; }
        string Protect { get; set; }
        ISerenityClient Client { get; set; }
        ISerExportLocation AlternateLocation { get; set; }
        List<ISerNewExportClip> ExportClips { get; set; }
    }
}
