using System.Windows;

namespace Dranetia.Phoenix.Interfaces.Dimensions
{
    /// <summary>
    /// An element that reports its rendered size.
    /// </summary>
    public interface IHaveSize
    {
        Size GetSize();
    }
}
