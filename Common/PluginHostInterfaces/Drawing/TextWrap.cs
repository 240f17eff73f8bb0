namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    /// <summary>
    /// NO_WRAP is the first member, so it is the default value.
    /// </summary>
    public enum TextWrap
    {
        NO_WRAP,
        WRAP
    }
}
