/*
 * Wraps one alert for an alarm list entry, caching the alert's key once at construction and
 * raising change notification when its expanded state changes.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Alerts;

namespace Dranetia.Phoenix.UI.Cell.Alarms
{
	public class CellAlarmModel : SeObservableObject
	{
		private bool _isExpanded;

		public CellAlarmModel(IAlert alert)
		{
			Alert = alert;
			Key = alert.GetKey();
		}

		public IAlert Alert { get; }

		public string Key { get; }

		public bool IsExpanded
		{
			get => _isExpanded;
			set => Set(ref _isExpanded, value);
		}
	}
}
