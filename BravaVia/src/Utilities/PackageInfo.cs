using System.Xml.Serialization;

namespace BravaVia.Utilities
{
    /// <summary>
    /// Holds the information about a package installation including its arguments and other attributes
    /// needed to display to the user during installation.
    /// </summary>
    public class PackageInfo
    {
        /// <summary>
        /// Serialized under the attribute name "Package", not "Id".
        /// </summary>
        [XmlAttribute("Package")]
        public string Id { get; set; }

        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }
}
