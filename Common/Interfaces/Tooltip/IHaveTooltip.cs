namespace Dranetia.Phoenix.Interfaces.Tooltip
{
    /// <summary>
    /// Something that can tell the text of its tooltip.
    /// </summary>
    public interface IHaveTooltip
    {
        string GetTooltip(string tooltip = "");
    }
}
