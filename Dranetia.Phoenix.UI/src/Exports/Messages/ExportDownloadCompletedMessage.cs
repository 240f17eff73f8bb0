/*
 * A messenger message carrying one ExportedDataSetModel. The model is set in the constructor and
 * can be replaced later through its public setter.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Exports;

namespace Dranetia.Phoenix.UI.Exports.Messages
{
    public class ExportDownloadCompletedMessage : MessageBase
    {

        public ExportDownloadCompletedMessage(ExportedDataSetModel exportedDataSetModel)
        {
            ExportedDataSetModel = exportedDataSetModel;
        }

        public ExportedDataSetModel ExportedDataSetModel { get; set; }
    }
}
