/*
 * Maps the bootstrapper application data XML onto objects for XmlSerializer. The root element, in
 * the given namespace, becomes this class, its bundle-properties element fills BundleAttributes,
 * and each package-properties element becomes one PackageInfo in Packages.
 */
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Serialization;

namespace BravaVia.Utilities
{
    /// <summary>
    /// Custom class to deserialize the BootstrapperApplicationData.xml. Root node is 'BootstrapperApplicationData'.
    /// </summary>
    [XmlRoot("BootstrapperApplicationData", IsNullable = false, Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData")]
    public class BundleInfo
    {
        #region Public Properties
        [XmlElement("WixBundleProperties")]
        public BundleAttributes BundleAttributes { get; set; }

        [XmlElement("WixPackageProperties")]
        public Collection<PackageInfo> Packages
        {
            get { return _packages; }
        }
        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public BundleInfo()
        {
            // XmlSerializer fills a get-only collection by adding to the existing instance, so the
            // collection must exist before deserialization; with no package elements it stays
            // empty rather than null.
            _packages = new Collection<PackageInfo>();
        }
        #endregion Constructors

        #region Private Variables
        // Packages collection
        private Collection<PackageInfo> _packages;
        #endregion Private Variables
    }
}
