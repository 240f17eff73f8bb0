using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Dialogs;


namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// This class derives from the HighVisibilityDialog instead of the regular
    /// dialog to avoid the SUP-9378 dialog window (empty window on the taskbar).
    /// </summary>
    public partial class AddFolderTagDialog : HighVisibilityDialog
    {
        public AddFolderTagDialog()
        {
            InitializeComponent();
            // Binds CloseRequested to the view model's property through DataContext, so the dialog
            // closes itself when the view model sets CloseRequested without holding the window.
            var bind = new Binding("DataContext.CloseRequested") {Source = this, Mode = BindingMode.OneWay};
            this.SetBinding(CloseRequestedProperty, bind);
            //Make sure focus is on folderNameTextbox and NOT on the Save button.  This is safety net security so someone does not accidently create a folder in the wrong spot.
            folderNameTextbox.Focus();
        }

        public static readonly DependencyProperty CloseRequestedProperty = DependencyProperty.Register("CloseRequested",
            typeof(bool), typeof(AddFolderTagDialog), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(CloseRequestedChanged)));

       public bool CloseRequested
        {
            get { return (bool)GetValue(CloseRequestedProperty); }
            set { SetValue(CloseRequestedProperty, value); }
        }

        private static void CloseRequestedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as AddFolderTagDialog;
            // Only a change to true closes the dialog; resetting it to false does nothing.
            if ((dialog != null) && ((bool)e.NewValue))
            {
                dialog.Close();
            }
        }
    }
}
