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
        EIGHTY_ONE_CELL,
        // A layout no grid describes (a monitor set up cell by cell).
        CustomLayout,
        // The grid layouts by their grid ids ("Layout_{columns}x{rows}x{variant}").
        Layout_1x1x00 = 1000,
        Layout_1x1x01 = 1001,
        Layout_1x1x02 = 1002,
        Layout_2x2x00 = 2000,
        Layout_7x7x01 = 7001,
        Layout_10x10x01 = 10001,
        Layout_13x13x00 = 13000
    }
}
