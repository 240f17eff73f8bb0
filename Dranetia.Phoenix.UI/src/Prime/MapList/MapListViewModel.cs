/*
 * Presents the global map list as a filterable, name-sorted view and lets the user open a map by
 * double-clicking it or by dragging it out. Maps is the collection the global map list exposes,
 * wrapped in a collection view that filters and sorts it. Refreshes run from RefreshCommand and
 * whenever a system connection change message arrives. As a drag source it packs the selected
 * map's ID into launch content, and a drag that no target accepts opens a new tab window holding
 * that map.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;

namespace Dranetia.Phoenix.UI.Prime.MapList
{
    public class MapListViewModel : CommonViewModelBase, IDragSource, IMissionControlRefresh
    {
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILaunchContentFactory _launchContentFactory;
        private readonly IGlobalMapList _globalMapList;

       
        public MapListViewModel(IMessenger messenger, IGlobalMapList globalMapList, IWorkspaceManager workspaceManager,
            ILaunchContentFactory launchContentFactory) : base(messenger)
        {
            _workspaceManager = workspaceManager;
            _launchContentFactory = launchContentFactory;
            _globalMapList = globalMapList;
            Maps = _globalMapList.Maps;

            // Items are kept by OnFilter and sorted by Name ascending; the filter is re-applied
            // only when Refresh is called, which the FilterText setter does.
            MapsCollectionView = new ListCollectionView(Maps)
            {
                Filter = OnFilter
            };
            MapsCollectionView.SortDescriptions.Add(new SortDescription(nameof(MapDrawingModel.Name), ListSortDirection.Ascending));

            DoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(ExecuteDoubleClick);
            DropCommand = new RelayCommand<DragEventArgs>(ExecuteDropCommand);
            DragEnterCommand = new RelayCommand<DragEventArgs>(ExecuteDragEnter);
            DragLeaveCommand = new RelayCommand<DragEventArgs>(ExecuteDragLeave);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilter);

            // Each connection change triggers a map refresh through the same path as
            // RefreshCommand.
            MessengerInstance.Register<SystemConnectionChangedMessage>(
                this,
                OnSystemConnectionChanged);

            RefreshCommand = new AsyncDelegateCommand(ExecuteRefreshCommand);
        }

        public RelayCommand ClearFilterCommand { get; }

        public RelayCommand<MouseButtonEventArgs> DoubleClickCommand { get; }

        public RelayCommand<DragEventArgs> DragLeaveCommand { get; set; }

        public RelayCommand<DragEventArgs> DragEnterCommand { get; set; }

        public RelayCommand<DragEventArgs> DropCommand { get; set; }

        public ObservableCollection<MapDrawingModel> Maps { get; }

        public CollectionView MapsCollectionView { get; }

        private MapDrawingModel _selectedMap;
        public MapDrawingModel SelectedMap
        {
            get => _selectedMap;
            set => Set(ref _selectedMap, value);
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                // Set returns true only when the text actually changes, so assigning the same
                // filter again does not re-run the filter.
                if (Set(ref _filterText, value))
                {
                    MapsCollectionView.Refresh();
                }
            }
        }

        private string _loadingMessage;

        public string LoadingText
        {
            set => Set(ref _loadingMessage, value);
            get => _loadingMessage;
        }

        public ICommand RefreshCommand { get; }

        private async Task ExecuteRefreshCommand()
        {
            // LoadingText is set before the await and cleared after it, so the view can show it
            // for the duration of the refresh; it is cleared even if Refresh throws.
            LoadingText = PhoenixStrings.LoadingText;
            try
            {
                await _globalMapList.Refresh();
            }
            finally
            {
                LoadingText = null;
            }
        }

        private void ExecuteDoubleClick(MouseButtonEventArgs arg)
        {
            // Do nothing if the click came from the scrollbar -- double clicking the scrollbar attempts to load the selected map
            if (arg.Source is System.Windows.Controls.ScrollViewer || SelectedMap == null)
            {
                return;
            }

            _workspaceManager.LoadCellSourceInNextAvailableCell(SelectedMap,
                LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK, false);
        }

        private void ExecuteDragLeave(DragEventArgs obj)
        {
        }

        private void ExecuteDragEnter(DragEventArgs obj)
        {
        }

        private void ExecuteDropCommand(DragEventArgs obj)
        {
        }

        private void ExecuteClearFilter()
        {
            FilterText = null;
        }

        /// <summary>
        /// Being async void, an exception escaping here would be raised on the UI synchronization
        /// context rather than reach the messenger, hence the catch.
        /// </summary>
        private async void OnSystemConnectionChanged(SystemConnectionChangedMessage obj)
        {
            try
            {
                await ExecuteRefreshCommand();
            }
            catch (Exception)
            {
                // The list keeps its current contents; a later refresh can reload it.
            }
        }

        private bool OnFilter(object item)
        {
            var map = item as MapDrawingModel;
            if (map == null)
            {
                return false;
            }

            // A null, empty or whitespace filter shows every map.
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                return true;
            }

            // Case-insensitive substring match: filter "lob" keeps "Main Lobby" and drops
            // "Garage".
            return map.Name.Contains(FilterText, StringComparison.InvariantCultureIgnoreCase);
        }
 
        public bool CanStartDrag(FrameworkElement source)
        {
            // Without a selection no drag starts, which GetDragObject relies on since it reads
            // SelectedMap.ID.
            if (SelectedMap == null)
            {
                return false;
            }
            // Records this view model as the drag context of the source element before the drag
            // begins.
            DragHelper.SetDragContext(source, this);
            return true;
        }

        public object GetDragObject(FrameworkElement source)
        {
            // The payload carries only the map ID; DragCompleted later finds the map by that ID in
            // Maps.
            return _launchContentFactory.Get(new MapStartInfo(SelectedMap.ID));
        }

        public Type GetDragObjectType()
        {
            return _launchContentFactory.GenericPayloadType;
        }

        public void DragCompleted(DragDropEffects result, IDataObject dragObject, Rect newDropWindowCoords)
        {
            // Any effect other than None means a drop target took the map, so nothing else is
            // done; None is the case where no target accepted the drop.
            if (result != DragDropEffects.None)
            {
                return;
            }
            var payload = dragObject.GetDropPayload();
            // Only the first map in the payload is used; an empty payload ends here.
            var mapStartInfo = payload.Maps.FirstOrDefault();
            if (mapStartInfo == null)
            {
                return;
            }
            // If the map has left Maps since the drag began, no window opens.
            var draggedMap = Maps.FirstOrDefault(m => m.ID == mapStartInfo.ID);
            if (draggedMap != null)
            {
                // A new tab window opens at the drop coordinates showing the dragged map.
                MessengerInstance.Send(new NewTabWindowMessage(newDropWindowCoords, map: draggedMap));
            }
        }
    }
}
