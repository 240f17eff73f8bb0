/*
 * A sequencer host that can also record a removal time for a data source id.
 */
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
	public interface IAlarmCellSequencerHost : ICellSequencerHost
	{
		void AddDataSourceRemovalTime(string dataSourceID);
	}
}
