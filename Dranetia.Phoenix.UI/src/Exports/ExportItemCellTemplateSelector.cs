/*
 * Chooses the cell template for an export row from its state. ExportedDataSetModel items are
 * checked in this order: preparing, then status, then download progress, then a final
 * server-version rule. Any other item falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Transport;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportItemCellTemplateSelector : DataTemplateSelector
    {
        public enum ExportItemCellType
        {
            Buttons,
            CreatedOn,
            RowDetails
        }

        public ExportItemCellType CellType { get; set; }
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate FailedTemplate { get; set; }
        public DataTemplate DownloadStartedTemplate { get; set; }
        public DataTemplate PreparingTemplate { get; set; }
        public DataTemplate DownloadCompletedTemplate { get; set; }
        public DataTemplate PendingTemplate { get; set; }
        public DataTemplate ExportingTemplate { get; set; }
        public DataTemplate NoDownloadEditButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // see if its an ExportedDataSetModel, if so we have to check its status
            var edsModel = item as ExportedDataSetModel;
            if (edsModel != null) {
                var selectedTemplate = DefaultTemplate;

                // Preparing wins over every status and also skips the version rule below.
                if (edsModel.IsPreparing) {
                    selectedTemplate = PreparingTemplate;
                }
                else {
                    switch (edsModel.Status)
                    {
                        case ExportStatus.Pending:
                            // Each specific template is optional; when it is not set the default
                            // stays chosen.
                            selectedTemplate = PendingTemplate ?? selectedTemplate;
                            break;
                        case ExportStatus.Exporting:
                            selectedTemplate = ExportingTemplate ?? selectedTemplate;
                            break;
                        case ExportStatus.Failed:
                            selectedTemplate = FailedTemplate ?? selectedTemplate;
                            break;
                        default:
                            // For other statuses a completed download takes precedence over a
                            // started one; with neither, the default stays.
                            if (edsModel.DownloadCompleted) {
                                selectedTemplate = DownloadCompletedTemplate ?? selectedTemplate;
                            }
                            else if (edsModel.DownloadStarted) {
                                selectedTemplate = DownloadStartedTemplate ?? selectedTemplate;
                            }
                            break;
                    }

                    // Compared by reference, so this also catches rows whose specific template was
                    // unset and fell back to the default; e.g. a Failed row with no
                    // FailedTemplate, a non-empty ExportPath and a server at or above the version
                    // constant gets NoDownloadEditButtonTemplate.
                    if (selectedTemplate == DefaultTemplate && !string.IsNullOrEmpty(edsModel.ExportPath) && SerCoreSupportedVersion.SerenityVersion >= Serenity.Resources.SerConstants.SERENITY_VERSION_54) {
                        selectedTemplate = NoDownloadEditButtonTemplate;
                    }
                }

                return selectedTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
