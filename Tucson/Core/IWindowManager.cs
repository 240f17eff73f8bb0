using System.Windows;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Tells the video engine how the program's windows are stacked.
    /// </summary>
    public interface IWindowManager
    {
        int GetZIndex(Window window);
    }
}
