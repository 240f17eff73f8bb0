/*
 * The four directions a navigation can move: left, right, up and down.
 */
namespace Dranetia.Phoenix.UI.Tab.Navigation
{
    public enum NavigationDirection
    {
        Left,

        Right,

        Up,

        Down, 
    }
}
