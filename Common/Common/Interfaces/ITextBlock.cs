using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// The parts of a text block that text trimming works on.
    /// </summary>
    public interface ITextBlock
    {
        ICollection<Inline> Inlines { get; }
        Size DesiredSize { get; }
        object ToolTip { get; set; }
        void Measure(Size size);
    }
}
