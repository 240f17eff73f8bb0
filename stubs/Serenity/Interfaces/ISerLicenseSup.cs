// Stand-in for the video management server's client SDK (Dranetia.Serenity): the support plan of a licence.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLicenseSup
    {
        DateTime? Expiration { get; }
    }
}
