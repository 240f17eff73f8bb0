namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    /// <summary>
    /// Creates export cell view models.
    /// </summary>
    public interface IExportCellViewModelFactory
    {
        /// <summary>
        /// Creates an <see cref="ExportCellViewModel"/>
        /// </summary>
        ExportCellViewModel CreateExportCellViewModel();
    }
}
