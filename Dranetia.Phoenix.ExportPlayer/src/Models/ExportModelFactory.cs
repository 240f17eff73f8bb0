/*
 * Builds export models. A plain export is made straight from a name and a clip list, while a
 * zip-file export is also handed the file parser injected into this factory.
 */
using System.Collections.Generic;
using System.IO;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public class ExportModelFactory : IExportModelFactory
    {
        /// <summary>
        /// Kept only so it can be passed to each ExportZipFileModel this factory creates.
        /// </summary>
        private readonly IFileParser _clipFileParser;

        public ExportModelFactory(IFileParser clipFileParser)
        {
            _clipFileParser = clipFileParser;
        }

        public ExportModel CreateExportModel(string name, List<ClipMetadata> clips)
        {
            return new ExportModel(name, clips);
        }

        public ExportZipFileModel CreateExportZipFileModel(FileInfo zipFileInfo)
        {
            return new ExportZipFileModel(zipFileInfo, _clipFileParser);
        }
    }
}
