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
        // Other names the client gives the same layouts.
        OneByOne = ONE_CELL,
        FiveByFive = TWENTY_FIVE_CELL,
        L1X1 = ONE_CELL,
        L2X2 = FOUR_CELL,
        L3X3 = NINE_CELL,
        L1Plus12 = ONE_PLUS_TWELVE_CELL,
        L4X4 = SIXTEEN_CELL,
        L5X5 = TWENTY_FIVE_CELL,
        L6X6 = THIRTY_SIX_CELL,
        L7X7 = FORTY_NINE_CELL,
        L8X8 = SIXTY_FOUR_CELL,
        L9X9 = EIGHTY_ONE_CELL,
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
