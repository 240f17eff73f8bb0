using System;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    // Hack used to get around the restriction that FileUriSourceStream can only accept FileUri Types while
    // the ClipUrl is really a FileUri and not relative and dies with a std::runtime_error because the 
    // current process failed to identify the correct container
    class FileUri: Uri
    {
        /// <summary>
        /// The base constructor throws UriFormatException for relative strings, so only absolute
        /// uris are accepted.
        /// </summary>
        public FileUri(string uriString) : base(uriString)
        {

        }
        /// <summary>
        /// Returns the escaped absolute form, not Uri's default unescaped text.
        /// </summary>
        public override string ToString()
        {
            return AbsoluteUri;
        }
    }
}
