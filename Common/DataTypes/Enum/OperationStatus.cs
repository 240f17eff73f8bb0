namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// Where a pixel search stands.
    /// </summary>
    public enum OperationStatus
    {
        NotStarted,
        Running,
        Completed,
        Cancelled,
        Failed
    }
}
