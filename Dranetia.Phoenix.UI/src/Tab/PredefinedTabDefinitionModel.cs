/*
 * Adds no behaviour of its own: the constructor passes the tab, its grid layout, the user and the
 * five managers unchanged to TabDefinitionModel, so instances differ from the base only by type.
 */
using System.Diagnostics.CodeAnalysis;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Silences the class-coupling analyzer rule for this type only; it has no runtime effect.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "WIP")]
    public class PredefinedTabDefinitionModel : TabDefinitionModel
    {
        public PredefinedTabDefinitionModel(ISerTab tab,
                                            ISerCellGridDefinition layout,
                                            ISerUser serUser,
                                            ISecurityManager securityManager,
                                            IWorkspaceManager workspaceManager,
                                            IKeyboardShortcutManager keyboardShortcutManager,
                                            ILoginManager loginManager)
            : base(tab, layout, serUser, securityManager, workspaceManager, keyboardShortcutManager, loginManager)
        {
        }
    }
}
