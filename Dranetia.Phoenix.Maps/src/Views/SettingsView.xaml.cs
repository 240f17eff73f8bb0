/*
 * Code-behind for a settings user control. It adds a bindable ShowAppearanceOnly flag, which
 * defaults to false, and it stops double-clicks from passing through the view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.Maps.Views
{
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// The property is registered once per type in the static constructor, before any instance
        /// reads or writes it through GetValue and SetValue.
        /// </summary>
        static SettingsView()
        {
            ShowAppearanceOnlyProperty = DependencyProperty.Register(nameof(ShowAppearanceOnly), typeof(bool), typeof(SettingsView), new PropertyMetadata(false));
        }

        private static DependencyProperty ShowAppearanceOnlyProperty { get; }

        public SettingsView()
        {
            InitializeComponent();

            // Handling the preview event stops later handlers that ignore handled events from
            // acting on the double-click.
            PreviewMouseDoubleClick += SettingsView_PreviewMouseDoubleClick;
        }

        public bool ShowAppearanceOnly
        {
            get => (bool)GetValue(ShowAppearanceOnlyProperty);
            set => SetValue(ShowAppearanceOnlyProperty, value);
        }

        private void SettingsView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Prevent map from restoring when the user double-clicks on the settings overlay.
            e.Handled = true;
        }
    }
}
