using System.Windows;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Settings of a top-level window about its keystrokes: whether they are forwarded to the application's shortcuts,
    /// and whether the key binding manager stays out of the window.
    /// </summary>
    public static class TopWindowHelper
    {
        public static readonly DependencyProperty KeystrokeForwardingProperty = DependencyProperty.RegisterAttached(
            "KeystrokeForwarding", typeof(KeystrokeForwardingMode), typeof(TopWindowHelper),
            new PropertyMetadata(KeystrokeForwardingMode.Disabled));

        public static readonly DependencyProperty DisableKeyBindingManagerProperty = DependencyProperty.RegisterAttached(
            "DisableKeyBindingManager", typeof(bool), typeof(TopWindowHelper), new PropertyMetadata(false));

        public static KeystrokeForwardingMode GetKeystrokeForwarding(DependencyObject obj) => (KeystrokeForwardingMode)obj.GetValue(KeystrokeForwardingProperty);
        public static void SetKeystrokeForwarding(DependencyObject obj, KeystrokeForwardingMode value) => obj.SetValue(KeystrokeForwardingProperty, value);
        public static bool GetDisableKeyBindingManager(DependencyObject obj) => (bool)obj.GetValue(DisableKeyBindingManagerProperty);
        public static void SetDisableKeyBindingManager(DependencyObject obj, bool value) => obj.SetValue(DisableKeyBindingManagerProperty, value);
    }
}
