using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace BravaVia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// App
        /// </summary>
        public App()
        {
            // The instance is not stored anywhere; Burn creates and runs its own bootstrapper
            // application separately.
            var bootstrapperapplication = new BootstrapperApplication();
        }
    }
}
