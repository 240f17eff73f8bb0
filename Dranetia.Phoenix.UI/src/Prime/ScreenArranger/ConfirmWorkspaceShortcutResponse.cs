/*
 * Plain data holder pairing a workspace definition with a boolean confirmation flag; it has no
 * behavior of its own.
 */
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class ConfirmWorkspaceShortcutResponse
    {
        public WorkspaceDefinitionModel OverwrittenWorkspace { get; set; }
        
        public bool IsConfirmed { get; set; }
    }
}
