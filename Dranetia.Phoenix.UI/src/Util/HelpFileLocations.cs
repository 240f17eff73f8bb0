/*
 * Supplies relative paths to two PDF help files under HelpFiles, each with a {0} format
 * placeholder.
 */
namespace Dranetia.Phoenix.UI.Util
{
    internal class HelpFileLocations : Dranetia.Phoenix.Common.Util.IHelpFileLocations
    {
        public string HelpPath => @"HelpFiles\OpCenterClient.{0}.pdf";
        public string DeviceShortcutHelpPath => @"HelpFiles\PredefinedKeyboardShortcuts.{0}.pdf";
    }
}
