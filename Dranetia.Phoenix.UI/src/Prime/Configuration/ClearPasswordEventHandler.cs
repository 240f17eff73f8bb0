using System.Windows.Interactivity;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Handles clearing the password text box of the admin login window.
    /// </summary>
    public class ClearPasswordEventHandler : TargetedTriggerAction<AdminLoginWindow>
    {
        /// <summary>
        /// Empties the admin login password box whenever the attached trigger fires, so no old
        /// entry is left for the next attempt.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            Target.passwordTextbox.Text = string.Empty;
        }       
    }
}
