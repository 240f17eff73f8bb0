// Stand-in for the video management server's client SDK (Dranetia.Serenity): the licence of a system.
using System.Collections.Generic;
using Dranetia.Serenity.Enums;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLicense
    {
        SystemType System_Type { get; }
        string Company_Name { get; }
        ISerLicenseSup LicenseSup { get; }
        IList<ISerLicenseFeature> Features { get; }
    }
}
