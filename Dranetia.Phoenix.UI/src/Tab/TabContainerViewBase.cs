using Dranetia.Phoenix.UI.View;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    ///     This is the View for the <see cref="TabContainerViewModelBase" />
    /// </summary>
    public class TabContainerViewBase : SeViewBase
    {
        /// <summary>
        /// Holds no logic of its own.
        /// </summary>
        public TabContainerViewBase()
        {
        }
    }
}
