/*
 * Plain data holder pairing a tab definition with a boolean confirmation flag; it has no behavior
 * of its own.
 */
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class ConfirmTabShortcutResponse
    {
        public TabDefinitionModel OverwrittenTab { get; set; }
        
        public bool IsConfirmed { get; set; }
    }
}
