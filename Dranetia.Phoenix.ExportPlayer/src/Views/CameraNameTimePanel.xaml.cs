/*
 * Hosts the camera name and time display and exposes one bindable provider property for its XAML
 * to use.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    /// <summary>
    /// Interaction logic for CameraNameTimePanel.xaml
    /// </summary>
    public partial class CameraNameTimePanel : UserControl
    {
        /// <summary>
        /// The default is null, so the panel has no provider until a binding or caller sets one.
        /// </summary>
        public static readonly DependencyProperty TucsonControllerProviderProperty = DependencyProperty.Register("TucsonControllerProvider", typeof(IHaveTucsonController), typeof(CameraNameTimePanel), new FrameworkPropertyMetadata(null));
        
        public IHaveTucsonController TucsonControllerProvider
        {
            get { return (IHaveTucsonController)GetValue(TucsonControllerProviderProperty); }
            set { SetValue(TucsonControllerProviderProperty, value); }
        }

        public CameraNameTimePanel()
        {
            InitializeComponent();
        }
    }
}
