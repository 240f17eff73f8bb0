namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// How the workstation is used; recorded in the configuration and the workstation data.
    /// </summary>
    public enum WorkstationModeOption
    {
        Standard,
        SharedDisplayMode,
        SharedMode = SharedDisplayMode,
        SharedDisplay = SharedDisplayMode
    }
}
