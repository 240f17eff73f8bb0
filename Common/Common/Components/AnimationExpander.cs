using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// An expander whose content slides in and out (the animation is its template's).
    /// </summary>
    public class AnimationExpander : Expander
    {
        /// <summary>
        /// Collapses the expander at once, without its animation.
        /// </summary>
        public void CollapseImmediately()
        {
            IsExpanded = false;
        }
    }
}
