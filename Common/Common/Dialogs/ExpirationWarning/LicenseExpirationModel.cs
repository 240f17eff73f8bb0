using System;

namespace Dranetia.Phoenix.Common.Dialogs.ExpirationWarning
{
    /// <summary>
    /// A licence, or licensed feature, of a system that expires soon or has expired.
    /// </summary>
    public class LicenseExpirationModel
    {
        public LicenseExpirationModel(string name, string description, string systemName, DateTime expiration, string systemId = null, string featureId = null)
        {
            Name = name;
            Description = description;
            SystemName = systemName;
            Expiration = expiration;
            SystemId = systemId;
            FeatureId = featureId;
        }

        public string Name { get; }

        public string Description { get; }

        public string SystemName { get; }

        public DateTime Expiration { get; }

        public string SystemId { get; }

        public string FeatureId { get; }

        public bool IsDismissible { get; set; }

        /// <summary>
        /// The user chose not to be warned about this licence again.
        /// </summary>
        public bool Dismissed { get; set; }
    }
}
