/*
 * Grid that reports its rendered size through IHaveSize; ActualWidth and ActualHeight are zero
 * before layout.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Interfaces.Dimensions;

namespace Dranetia.Phoenix.ExportPlayer.Controls.Vxd
{
    internal class VxdGrid : Grid, IHaveSize
    {
        public Size GetSize()
        {
            return new Size( ActualWidth, ActualHeight );
        }
    }
}
