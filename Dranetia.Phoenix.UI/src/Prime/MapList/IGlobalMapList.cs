/*
 * Exposes an observable list of map drawings, an awaitable first load with a bool result, an async
 * Refresh and a Refreshed event.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Maps.Models;

namespace Dranetia.Phoenix.UI.Prime.MapList
{
	public interface IGlobalMapList : INotifyPropertyChanged
	{
		ObservableCollection<MapDrawingModel> Maps { get; }

		Task Refresh();

		Task<bool> InitialLoadTask { get; }
		event System.EventHandler Refreshed;
	}
}
