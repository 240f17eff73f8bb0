/*
 * Code-behind for a configuration editing view. It makes each of two password textboxes take focus
 * again after its masking changes, and hands both boxes to callers through GetPasswordControls.
 * Input focus, with the text selected, goes back to the workstation name textbox when the control
 * becomes visible or the server alias binding updates its target. A panel that becomes visible
 * after loading is scrolled into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  /// <summary>
  /// Interaction logic for EditConfigurationView.xaml
  /// </summary>
  public partial class EditConfigurationView : UserControl
  {
    public EditConfigurationView()
    {
      this.InitializeComponent();

      // After a box's masking changes, focus goes back to that same box.
      passwordTextbox.MaskingChanged += this.PasswordTextbox_MaskingChanged;
      sharedModePasswordTextbox.MaskingChanged += this.SharedModePasswordTextbox_MaskingChanged;
    }

    public object GetPasswordControls()
    {
      // The two boxes come back typed as object, main box first; callers must cast to reach them.
      return new object[] { passwordTextbox, sharedModePasswordTextbox };
    }

    private void SharedModePasswordTextbox_MaskingChanged()
    {
      this.sharedModePasswordTextbox.Focus();
    }

    private void PasswordTextbox_MaskingChanged()
    {
      this.passwordTextbox.Focus();
    }

    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (this.IsVisible)
      {
        ResetFocus();
      }
    }

    /// <summary>
    /// Runs when a binding pushes a new value into the alias box, so newly loaded data starts
    /// editing again at the workstation name.
    /// </summary>
    private void serverAliasTextBox_TargetUpdated(object sender, DataTransferEventArgs e)
    {
      ResetFocus();
    }

    /// <summary>
    /// Resets the input focus to the starting location (the workstation name textbox)
    /// </summary>
    private void ResetFocus()
    {
      // Selecting all the text first lets typing replace the existing name.
      this.workstationNameTextbox.SelectAll();
      this.workstationNameTextbox.DispatcherFocus(this.Dispatcher);
    }

    private void sharedDisplayPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Scrolling is skipped until the panel is loaded, and when it is being hidden.
      if (sender is System.Windows.FrameworkElement element && element.IsLoaded && element?.IsVisible == true)
      {
        element.BringIntoView();
      }
    }
  }
}
