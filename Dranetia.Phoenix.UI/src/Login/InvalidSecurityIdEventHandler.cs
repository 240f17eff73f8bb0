using System.Windows.Interactivity;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Handles setting focus on the ShowConfigurationButton on setting port(invalid security id) event.
    /// </summary>
    public class InvalidSecurityIdEventHandler : TargetedTriggerAction<ConfigurationRequiredView>
    {
        protected override void Invoke(object parameter)
        {
            // Focus is only moved while the view is visible, and it goes through the dispatcher
            // rather than being set directly.
            if (Target.IsVisible)
            {
                Target.ShowConfigurationButton.DispatcherFocus(Dispatcher);
            }
        }
    }
}
