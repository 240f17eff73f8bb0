namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    /// <summary>
    /// TOP is the first member, so default(VerticalAlignment) is TOP.
    /// </summary>
    public enum VerticalAlignment
    {
        TOP,
        CENTER,
        BOTTOM
    }
}
