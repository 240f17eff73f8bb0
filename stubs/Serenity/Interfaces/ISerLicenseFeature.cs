// Stand-in for the video management server's client SDK (Dranetia.Serenity): a licensed feature.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLicenseFeature
    {
        string Id { get; }
        string Name { get; }
        int Used { get; }
        bool Pending { get; }
        DateTime? Expiration { get; }
        bool IsEvalFeature();
        bool IsSupFeature();
        string GetFeatureDescription();
    }
}
