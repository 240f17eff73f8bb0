/*
 * User control whose constructor only loads its XAML-defined layout; the class holds no state, and
 * its public Startup method has an empty body, so calling it has no effect.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Prime.QuickLaunch;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime
{
    /// <summary>
    /// Interaction logic for PrimeView.xaml
    /// </summary>
    public partial class PrimeView : UserControl
    {
        public PrimeView()
        {
            InitializeComponent();
        }

        public void Startup()
        {
        }
    }
}
