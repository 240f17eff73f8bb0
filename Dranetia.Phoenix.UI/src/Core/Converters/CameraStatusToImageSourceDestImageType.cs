namespace Dranetia.Phoenix.UI.Core.Converters
{
    /// <summary>
    /// Where a camera status icon is shown; the converter parameter of CameraStatusToImageSourceConverter.
    /// </summary>
    public enum CameraStatusToImageSourceDestImageType
    {
        CellView,
        DataSourceIcon
    }
}
