namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// The PTZ controllers of one monitor wall cell; the client sets its own kind on each cell.
    /// </summary>
    public interface IMonitorWallCellPtzManager
    {
        void Reset();
    }
}
