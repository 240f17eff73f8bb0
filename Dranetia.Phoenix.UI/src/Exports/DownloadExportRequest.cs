/*
 * Carries the three inputs a download needs: the target file path, the exported data set being
 * downloaded and whether the export player is copied alongside it.
 */
namespace Dranetia.Phoenix.UI.Exports
{
    public class DownloadExportRequest
    {
        public string FilePath { get; set; }
        public ExportedDataSetModel ExportedDataModel { get; set; }
        public DownloadExportOption DownloadExportOption { get; set; }

        public DownloadExportRequest(string filePath, ExportedDataSetModel exportedDataModel, DownloadExportOption downloadExportOption)
        {
            FilePath = filePath;
            ExportedDataModel = exportedDataModel;
            DownloadExportOption = downloadExportOption;
        }
    }
}
