using System.Xml;
using System.Xml.Serialization;


namespace BravaVia.Utilities
{
    /// <summary>
    /// Captures all attributes available in WixBundleProperties Element
    /// </summary>
    public class BundleAttributes
    {
        #region Public Properties
        /// <summary>
        /// Mapped from the DisplayName attribute by exact, case-sensitive name.
        /// </summary>
        [XmlAttribute(nameof(DisplayName))]
        public string DisplayName { get; set; }
        #endregion Public Properties
    }
}
