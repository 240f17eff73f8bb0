using System.Xml;
using System.Xml.Serialization;

namespace Dranetia.Phoenix.Common
{
    /// <summary>
    /// Reads objects from XML files.
    /// </summary>
    public static class XMLUtil
    {
        public static T DeserializeObjectFromFileUsingXmlSerializer<T>(string fileName, XmlReaderSettings settings)
        {
            // The settings control how the file is read. The reader is disposed even when
            // deserializing throws.
            using (var reader = XmlReader.Create(fileName, settings))
            {
                // A file that does not hold a T makes XmlSerializer throw rather than return null.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
