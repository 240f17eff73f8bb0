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
        NINETEEN_CELL,
        ONE_PLUS_TWELVE_CELL,
        SIXTEEN_CELL,
        TWENTY_FIVE_CELL,
        THIRTY_SIX_CELL,
        FORTY_NINE_CELL,
        SIXTY_FOUR_CELL,
        EIGHTY_ONE_CELL
    }
}
