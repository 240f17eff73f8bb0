/*
 * Exposes live-sequence state and step commands for a cell layout tab through its tab mode view
 * model. IsLiveSequence is true only when the mode type is LiveSequence; any null along the chain
 * gives false.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.UI.Cell;
    using Dranetia.Phoenix.UI.Tab.TabMode;

    public class CellLayoutTabCapabilitySequencing : CellLayoutTabCapability, ITabCapabilitySequencing
    {
        public CellLayoutTabCapabilitySequencing(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public bool IsLiveSequence()
        {
            return this.TabViewModel?.TabModeViewModel?.TabMode?.TabModeType ==
                   TabModeType.LiveSequence;
        }

        public void Previous()
        {
            // Stepping acts only when the mode view model is a SequenceTabModeViewModel, and it
            // runs its PrevCommand or NextCommand through ExecuteIfCan.
            if (this.TabViewModel?.TabModeViewModel is SequenceTabModeViewModel sequenceTabModeViewModel)
            {
                sequenceTabModeViewModel.PrevCommand.ExecuteIfCan();
            }
        }

        public void Next()
        {
            if (this.TabViewModel?.TabModeViewModel is SequenceTabModeViewModel sequenceTabModeViewModel)
            {
                sequenceTabModeViewModel.NextCommand.ExecuteIfCan();
            }
        }
    }
}
