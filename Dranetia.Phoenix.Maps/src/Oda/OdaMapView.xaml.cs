using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Maps.Oda
{
    /// <summary>
    /// Interaction logic for OdaMapView.xaml
    /// </summary>
    public partial class OdaMapView : UserControl
    {
        /// <summary>
        /// Creates the view; the hosted image is declared in the XAML.
        /// </summary>
        public OdaMapView()
        {
            InitializeComponent();
        }
    }
}
