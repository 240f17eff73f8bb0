// Stand-in for the video management server's client SDK (Dranetia.Serenity): the licence an in-memory system answers with: never licensed, no features.
using System.Collections.Generic;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerLicense : ISerLicense
    {
        public SystemType System_Type => SystemType.Unknown;
        public string Company_Name => null;
        public ISerLicenseSup LicenseSup => null;
        public IList<ISerLicenseFeature> Features { get; } = new List<ISerLicenseFeature>();
    }
}
