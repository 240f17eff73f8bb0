using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Services;

namespace Dranetia.Phoenix.Shared.EventViewer.Views
{
    /// <summary>
    /// The systems the viewer shows events of, kept in step with the connected systems by id, and
    /// the state saved with it.
    /// </summary>
    public class EventViewerViewModel : ViewModelBase
    {
        private readonly IEventViewerDataAdapter _dataAdapter;
        private readonly ICommonGlobalWindowManager _windowManager;
        private readonly ILogger _logger;
        private string _filterText = string.Empty;

        public EventViewerViewModel(IEventViewerDataAdapter dataAdapter, ICommonGlobalWindowManager windowManager, ILogger logger)
        {
            _dataAdapter = dataAdapter;
            _windowManager = windowManager;
            _logger = logger;
        }

        public ObservableCollection<ConnectedSystemModel> Systems { get; } = new ObservableCollection<ConnectedSystemModel>();

        public string FilterText
        {
            get => _filterText;
            set => Set(ref _filterText, value ?? string.Empty);
        }

        public EventViewerStateModel EventViewerState => new EventViewerStateModel
        {
            SelectedSystemIds = Systems.Select(s => s.Id).ToList(),
            FilterText = FilterText
        };

        public void ApplyState(EventViewerStateModel state)
        {
            FilterText = state.FilterText;
        }

        public void AddSystems(IList<ConnectedSystemModel> systems)
        {
            foreach (var system in systems.Where(s => Systems.All(o => o.Id != s.Id)))
            {
                _logger.Debug($"Showing events of {system.Name}.");
                Systems.Add(system);
            }
        }

        public void UpdateSystems(IList<ConnectedSystemModel> systems)
        {
            foreach (var system in systems)
            {
                var index = Systems.ToList().FindIndex(s => s.Id == system.Id);
                if (index >= 0)
                {
                    Systems[index] = system;
                }
            }
        }

        public void RemoveSystems(IList<ConnectedSystemModel> systems)
        {
            foreach (var old in Systems.Where(s => systems.Any(r => r.Id == s.Id)).ToList())
            {
                _logger.Debug($"No longer showing events of {old.Name}.");
                Systems.Remove(old);
            }
        }
    }
}
