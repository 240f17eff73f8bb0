/*
 * Button subclass adding no members, giving styles a distinct target type.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Core.Components.CustomTabControl {
    public class LaunchableItemButton : Button {
    }
}
