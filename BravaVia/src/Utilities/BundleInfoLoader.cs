using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;


namespace BravaVia.Utilities
{
    /// <summary>
    /// Loads the boostrapperApplicationData.xml file.
    /// </summary>
    public class BundleInfoLoader
    {
        #region Public Methods

        /// <summary>
        /// Reference to the bundledata stored (BootstrapperApplicationData.xml). From hooking up the events it is
        /// possible to parse this file and get necessary data. This is a deserializable file.
        /// </summary>
        /// <returns> BundleInfo extracted from the data file </returns>
        public static BundleInfo Load()
        {
            //File name as configured in the wix file
            string xmlFile = "BootstrapperApplicationData.xml";
            //This executable path. Path set by the install engine always. This should not be changed because
            //this is the file written by the bootstrapper itself, not something that has been shipped in the
            //installation file.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The data file is looked up beside this assembly, not in the current directory.
            string filePath = Path.Combine(path, xmlFile);

            XmlSerializer serializer = new XmlSerializer(typeof(BundleInfo));
            // A missing file throws FileNotFoundException, and malformed XML throws
            // InvalidOperationException from Deserialize. Neither is caught here, so callers see
            // the exception.
            using (FileStream myFileStream = new FileStream(filePath, FileMode.Open))
            {
                XmlReader myXMLReader = XmlReader.Create(myFileStream);
                return (BundleInfo)serializer.Deserialize(myXMLReader);
            }
        }

        #endregion Public Methods
    }
}
