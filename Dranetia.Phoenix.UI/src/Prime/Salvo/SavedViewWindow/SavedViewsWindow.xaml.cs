using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewWindow {
    /// <summary> Interaction logic for SavedViewsWindow.xaml. </summary>
    public partial class SavedViewsWindow: DialogWindow {
        /// <summary> Initializes a new instance of the <see cref="SavedViewsWindow" /> class. </summary>
        public SavedViewsWindow() {
            // Loads the XAML-defined list box; it has no logic of its own.
            InitializeComponent();
        }
    }
}
