// Stand-in for the Teigha (ODA) SDK: a raster image definition: the file and its pixel size.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbRasterImageDef : OdDbObject
    {
        private const string IMAGE_DICTIONARY_NAME = "ACAD_IMAGE_DICT";
        private string _sourceFileName;
        private OdGiRasterImage _image;

        public static OdDbRasterImageDef createObject() => new OdDbRasterImageDef();

        /// <summary>
        /// The database's image dictionary, made on first use.
        /// </summary>
        public static OdDbObjectId createImageDictionary(OdDbDatabase db)
        {
            var named = db.NamedObjects;
            var id = named.getAt(IMAGE_DICTIONARY_NAME);
            if (id == null)
            {
                id = named.setAt(IMAGE_DICTIONARY_NAME, new OdDbDictionary());
            }

            return id;
        }

        public void setSourceFileName(string fileName)
        {
            _sourceFileName = fileName;
            _image = null;
        }

        public string sourceFileName() => _sourceFileName;

        /// <summary>
        /// Loads the image file; a missing or unreadable file throws.
        /// </summary>
        public OdGiRasterImage image()
        {
            if (_image == null)
            {
                var (width, height) = ImageFileSize.Read(_sourceFileName);
                _image = new OdGiRasterImage(width, height);
            }

            return _image;
        }

        /// <summary>
        /// The image size in pixels once loaded, else zero.
        /// </summary>
        public OdGeVector2d size() => _image == null ? new OdGeVector2d(0, 0) : new OdGeVector2d(_image.Width, _image.Height);
    }
}
