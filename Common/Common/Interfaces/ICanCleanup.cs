namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// Marks an object that releases its resources when it is cleaned up.
    /// </summary>
    public interface ICanCleanup
    {
    }
}
