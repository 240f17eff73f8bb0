// Stand-in for GongSolutions.Wpf.DragDrop.Utilities' visual tree helpers: the client's files import the namespace but call none of them.
namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class VisualTreeExtensions
    {
    }
}
