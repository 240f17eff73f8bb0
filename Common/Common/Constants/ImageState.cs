namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// Visual state of a button image.
    /// </summary>
    public enum ImageState
    {
        Normal,
        Hover,
        Pressed
    }
}
