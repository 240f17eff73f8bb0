namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// The cell layouts a tab can be switched to.
    /// </summary>
    public enum LayoutType
    {
        ONE_CELL,
        FOUR_CELL,
        NINE_CELL,
        NINETEEN_CELL
    }
}
