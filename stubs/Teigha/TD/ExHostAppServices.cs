// Stand-in for the Teigha (ODA) SDK: the host application services: creates and reads databases.
using System.IO;
using Teigha.Core;

namespace Teigha.TD
{
    public class ExHostAppServices : OdRxObject
    {
        public virtual string fileDialog(int flags, string dialogCaption, string defExt, string defFilename, string filter)
        {
            throw new OdEdCancel();
        }

        public OdDbDatabase createDatabase() => new OdDbDatabase();

        /// <summary>
        /// A missing file throws. This stand-in reads no DWG content: it gives an empty database for
        /// an existing file.
        /// </summary>
        public OdDbDatabase readFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                throw new OdError($"eFileNotFound: {filePath}");
            }

            return new OdDbDatabase();
        }
    }
}
