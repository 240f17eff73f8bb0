using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.EventViewer.Utilities;

namespace Dranetia.Phoenix.Shared.EventViewer.Views
{
    /// <summary>
    /// The systems the viewer shows events of, kept in step with the connected systems by id, the
    /// events of the selected ones that match the filter text, and the state saved with it.
    /// </summary>
    public class EventViewerViewModel : ViewModelBase
    {
        private const int MAX_EVENTS = 500;

        private readonly IEventViewerDataAdapter _dataAdapter;
        private readonly ILogger _logger;
        private string _filterText = string.Empty;
        private List<EventModel> _allEvents = new List<EventModel>();
        private int _loads;

        /// <summary>
        /// The UI thread's context when the view model was made on it; changes of the systems reach it there.
        /// </summary>
        private readonly SynchronizationContext _viewContext = SynchronizationContext.Current as System.Windows.Threading.DispatcherSynchronizationContext;

        /// <summary>
        /// The systems a restored state selects; null until a state is applied, and then a new
        /// system is selected only when it is among them.
        /// </summary>
        private IList<string> _restoredSystemIds;

        public EventViewerViewModel(IEventViewerDataAdapter dataAdapter, ICommonGlobalWindowManager windowManager, ILogger logger)
        {
            _dataAdapter = dataAdapter;
            _logger = logger;
            RefreshEventsCommand = new RelayCommand(() => RefreshEvents().RunAsync());
        }

        public ObservableCollection<ConnectedSystemModel> Systems { get; } = new ObservableCollection<ConnectedSystemModel>();

        /// <summary>
        /// The events of the selected systems that match the filter text, newest first.
        /// </summary>
        public ObservableCollection<EventModel> Events { get; } = new ObservableCollection<EventModel>();

        public RelayCommand RefreshEventsCommand { get; }

        public string FilterText
        {
            get => _filterText;
            set
            {
                if (Set(ref _filterText, value ?? string.Empty))
                {
                    ApplyFilter();
                }
            }
        }

        public EventViewerStateModel EventViewerState => new EventViewerStateModel
        {
            SelectedSystemIds = Systems.Where(s => s.IsSelected).Select(s => s.Id).ToList(),
            FilterText = FilterText
        };

        public void ApplyState(EventViewerStateModel state)
        {
            FilterText = state.FilterText;
            _restoredSystemIds = state.SelectedSystemIds ?? new List<string>();
            foreach (var system in Systems)
            {
                system.IsSelected = _restoredSystemIds.Contains(system.Id);
            }
        }

        public void AddSystems(IList<ConnectedSystemModel> systems)
        {
            if (_viewContext != null && SynchronizationContext.Current != _viewContext)
            {
                _viewContext.Post(_ => AddSystems(systems), null);
                return;
            }
            foreach (var system in systems.Where(s => Systems.All(o => o.Id != s.Id)))
            {
                _logger.Debug($"Showing events of {system.Name}.");
                system.IsSelected = _restoredSystemIds?.Contains(system.Id) ?? true;
                system.PropertyChanged += System_PropertyChanged;
                Systems.Add(system);
            }
            RefreshEvents().RunAsync();
        }

        public void UpdateSystems(IList<ConnectedSystemModel> systems)
        {
            if (_viewContext != null && SynchronizationContext.Current != _viewContext)
            {
                _viewContext.Post(_ => UpdateSystems(systems), null);
                return;
            }
            foreach (var system in systems)
            {
                var index = Systems.ToList().FindIndex(s => s.Id == system.Id);
                if (index >= 0)
                {
                    // The fresh copy keeps the selection; its address or token may be new.
                    system.IsSelected = Systems[index].IsSelected;
                    Systems[index].PropertyChanged -= System_PropertyChanged;
                    system.PropertyChanged += System_PropertyChanged;
                    Systems[index] = system;
                }
            }
            RefreshEvents().RunAsync();
        }

        public void RemoveSystems(IList<ConnectedSystemModel> systems)
        {
            if (_viewContext != null && SynchronizationContext.Current != _viewContext)
            {
                _viewContext.Post(_ => RemoveSystems(systems), null);
                return;
            }
            foreach (var old in Systems.Where(s => systems.Any(r => r.Id == s.Id)).ToList())
            {
                _logger.Debug($"No longer showing events of {old.Name}.");
                old.PropertyChanged -= System_PropertyChanged;
                Systems.Remove(old);
            }
            RefreshEvents().RunAsync();
        }

        /// <summary>
        /// Fetches the events of the selected systems anew; a system that can't be asked is logged
        /// and left out. Only the newest of overlapping fetches is shown.
        /// </summary>
        public async Task RefreshEvents()
        {
            var load = Interlocked.Increment(ref _loads);
            var events = new List<EventModel>();
            foreach (var system in Systems.Where(s => s.IsSelected && s.BaseURI.HasValue()).ToList())
            {
                try
                {
                    foreach (var serEvent in await _dataAdapter.GetEvents(system, MAX_EVENTS))
                    {
                        var situation = await serEvent.GetSituationAsync();
                        events.Add(new EventModel
                        {
                            SystemName = system.Name,
                            Time = serEvent.Time,
                            Name = situation?.Name ?? Utils.GetCamelCaseName(serEvent.Situation_Type?.Split('/').Last()),
                            Source = await serEvent.GetFriendlySourceNameAsync()
                        });
                    }
                }
                catch (Exception e)
                {
                    _logger.Exception(e);
                }
            }

            if (load == Volatile.Read(ref _loads))
            {
                _allEvents = events.OrderByDescending(e => e.Time).ToList();
                ApplyFilter();
            }
        }

        private void System_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ConnectedSystemModel.IsSelected))
            {
                RefreshEvents().RunAsync();
            }
        }

        /// <summary>
        /// An event matches when its name, source or system contains the filter text, in any case.
        /// </summary>
        private void ApplyFilter()
        {
            Events.Clear();
            foreach (var model in _allEvents.Where(e => FilterText.Length == 0 ||
                                                        new[] { e.Name, e.Source, e.SystemName }.Any(t => t?.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) >= 0)))
            {
                Events.Add(model);
            }
        }
    }
}
