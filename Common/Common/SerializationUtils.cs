using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Dranetia.Phoenix.Common
{
    /// <summary>
    /// Writes objects to XML files and reads them back (XmlSerializer).
    /// </summary>
    public static class SerializationUtils
    {
        /// <summary>
        /// Overwrites an existing file.
        /// </summary>
        public static void SerializeToFile<T>(string fileName, T value, bool indent)
        {
            using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = indent }))
            {
                // The XmlSerializer(Type) constructor reuses its generated assembly, so one per
                // call stays cheap.
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
        }

        public static T DeserializeFromFile<T>(string fileName)
        {
            return XMLUtil.DeserializeObjectFromFileUsingXmlSerializer<T>(fileName, new XmlReaderSettings());
        }
    }
}
