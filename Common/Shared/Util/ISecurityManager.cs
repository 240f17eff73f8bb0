using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Util
{
    /// <summary>
    /// The signed-in session: the system the user is logged on to.
    /// </summary>
    public interface ISecurityManager
    {
        ISerSystem SerSystem { get; }

        /// <summary>
        /// The repository of every system the user is connected to.
        /// </summary>
        ISerRepository Repository { get; }
    }
}
