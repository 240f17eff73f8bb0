namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    /// <summary>
    /// This is not System.Windows.HorizontalAlignment; qualify the name where both namespaces are
    /// imported.
    /// </summary>
    public enum HorizontalAlignment
    {
        LEFT,
        CENTER,
        RIGHT
    }
}
