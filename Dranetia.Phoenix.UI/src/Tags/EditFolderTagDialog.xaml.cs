using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// Interaction logic for EditFolderTagDialog.xaml
    /// </summary>
    public partial class EditFolderTagDialog : HighVisibilityDialog
    {
        /// <summary>
        /// While DialogCloseRequested is a bit simpler to understand, the close uses a 
        /// dependency property to allow the caller easy access via binding.  The problem
        /// is that the caller cannot simply set the bool to true as a result of some event.
        /// As a result, we use a DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty CloseRequestedProperty = DependencyProperty.Register("CloseRequested",
            typeof(bool),
            typeof(EditFolderTagDialog),
            new FrameworkPropertyMetadata(false, CloseRequestedChanged));

        /// <summary>
        /// Gets or sets the property that indicates that the dialog should close.
        /// </summary>
        public bool CloseRequested
        {
            get { return (bool)GetValue(CloseRequestedProperty); }
            set { SetValue(CloseRequestedProperty, value); }
        }

        public EditFolderTagDialog()
        {
            InitializeComponent();
            // Source is the dialog itself, so this follows the view model's CloseRequested. It is
            // one-way because the dialog never writes the value back.
            Binding b = new Binding("DataContext.CloseRequested")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };

            SetBinding(CloseRequestedProperty, b);
            // Focus goes to the name box so typing starts there when the dialog opens.
            folderNameTextbox.Focus();
        }

        private static void CloseRequestedChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as EditFolderTagDialog;
            // Only a change to true closes the dialog. A change back to false does nothing.
            if (dialog != null && (bool)e.NewValue)
            {
                dialog.Close();
            }
        }
    }
}
