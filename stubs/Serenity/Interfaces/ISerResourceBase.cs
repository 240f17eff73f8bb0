// Stand-in for the video management server's client SDK (Dranetia.Serenity): what every resource of a system has.
using System;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerResourceBase
    {
        string Type { get; }
        string SystemId { get; }
        string SystemName { get; }
        Version ApiVersion { get; }
        ISerenityClient Client { get; }
    }
}
