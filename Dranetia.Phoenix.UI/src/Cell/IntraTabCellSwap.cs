using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
	internal class IntraTabCellSwap : CellSwap
	{
		public IntraTabCellSwap(CellViewModelBase cellOne, CellViewModelBase cellTwo)
				: base(cellOne, cellTwo) { }

		/// <summary>
		/// Only the CellDefinition references are exchanged; they hold the index used for the
		/// monitor-cell message. The base class has already swapped the tab's layout entries.
		/// </summary>
		protected override void Swap()
		{
			var index = CellOne.CellDefinition;
			CellOne.CellDefinition = CellTwo.CellDefinition;
			CellTwo.CellDefinition = index;
		}
	}
}
