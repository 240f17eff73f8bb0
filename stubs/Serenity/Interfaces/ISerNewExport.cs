// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new export to create on a system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNewExport
    {
        string SystemId { get; set; }
        string OriginSystemId { get; set; }
        string Name { get; set; }
        string Format { get; set; }
        string Protect { get; set; }
        ISerenityClient Client { get; set; }
        List<ISerNewExportClip> Export_Clips { get; set; }
    }
}
