/*
 * Factory contract for building export models, either from a name plus clip metadata or from a zip
 * file's FileInfo.
 */
using System.Collections.Generic;
using System.IO;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public interface IExportModelFactory
    {
        /// <summary>
        /// Creates an <see cref="ExportModel"/>
        /// </summary>
        ExportModel CreateExportModel( string name, List<ClipMetadata> clips );

        ExportZipFileModel CreateExportZipFileModel( FileInfo zipFileInfo );
    }
}
