/*
 * Closes this dialog when its view model asks for it. The constructor binds the CloseRequested
 * dependency property one way to DataContext.CloseRequested, and the property's change callback
 * closes the window once that value becomes true.
 */
using System;
using System.Windows;

using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// A Add new clip dialog.
    /// </summary>
    public partial class AddNewClipDialog : HighVisibilityDialog
    {
        private static readonly TimeSpan AUTODISMISS_CHECK = TimeSpan.FromSeconds(2);

        public static readonly DependencyProperty CloseRequestedProperty = DependencyProperty.Register(
         "CloseRequested", typeof(bool), typeof(AddNewClipDialog),
         new FrameworkPropertyMetadata(false, CloseRequestedChanged));

        public AddNewClipDialog()
        {
            InitializeComponent();

            // Using the dialog itself as Source makes the path go through whatever DataContext is
            // current, so swapping the view model moves the binding to the new view model's flag.
            var binding = new System.Windows.Data.Binding("DataContext.CloseRequested")
            {
                Source = this,
                Mode = System.Windows.Data.BindingMode.OneWay,
            };

            SetBinding(CloseRequestedProperty, binding);
        }

        public bool CloseRequested
        {
            get => (bool)GetValue(CloseRequestedProperty);
            set => SetValue(CloseRequestedProperty, value);
        }

        /// <summary>
        /// Only a true value closes the window; a change back to false is ignored.
        /// </summary>
        private static void CloseRequestedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddNewClipDialog s && (bool)e.NewValue)
            {
                s.Close();
            }
        }
    }
}
