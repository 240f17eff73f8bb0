namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// Whether a camera's PTZ is locked, and by whom.
    /// </summary>
    public interface ILockState
    {
        bool IsLocked { get; }

        bool IsLockedByCurrentUser { get; }
    }
}
