using System;
using System.ComponentModel;
using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// Interaction logic for UserPreferencesWindow.xaml
    /// </summary>
    public partial class UserPreferencesWindow : DialogWindow
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesWindow"/> class.
        /// </summary>
        public UserPreferencesWindow()
        {
            // Setting dialog window in slow rendering mode will fix rendering of push down buttons poorly displayed in this window
            Loaded += (s, e) =>
            {
                this.ForceSoftwareRenderingForWindow(); 
            };
            InitializeComponent();

            Loaded += UserPreferencesWindow_Loaded;
            shortcutBindings.SavedStateChanged += ShortcutBindings_SavedStateChanged;
            Closing += UserPreferencesWindow_Closing;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// When the dialog is loaded the xaml will assign a highlighted appearance to the
        /// 'Camera' settings section by default, to match with the 'TabControl.SelectedIndex'.
        /// Then this will place focus on the dialog in general, ensuring binding update and validation.
        /// </summary>
        private void UserPreferencesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //Sets dialog to the 'Camera' settings dialog upon loading.
            tabControl.SelectedIndex = 0;
            // Set focus on window to ensure binding update.
            Focus();
        } 

        /// <summary>
        /// The shortcut editor reports unsaved changes; they are mirrored into the view model's
        /// IsDirty.
        /// </summary>
        private void ShortcutBindings_SavedStateChanged(object sender, EventArgs<bool> e)
        {
            UserPreferencesWindowViewModel model = DataContext as UserPreferencesWindowViewModel;
            if (model != null)
            {
                model.IsDirty = e.Parameter;
            }
        }

        /// <summary>
        /// The window cannot close while shortcut edits are unsaved; with no matching DataContext,
        /// closing is always allowed.
        /// </summary>
        private void UserPreferencesWindow_Closing(object sender, CancelEventArgs e)
        {
            var model = DataContext as UserPreferencesWindowViewModel;
            if (model != null)
            {
                e.Cancel = model.IsDirty;
            }
        }
        #endregion
    }
}
