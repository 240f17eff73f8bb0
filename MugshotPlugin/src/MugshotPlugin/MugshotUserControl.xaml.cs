using System.Windows.Controls;

namespace MugshotPlugin
{
    public partial class MugshotUserControl : UserControl
    {
        public MugshotUserControl()
        {
            // Builds the named elements that CreateMugUserControl fills: mugImage, description and
            // imageTime.
            InitializeComponent();
        }
    }
}
