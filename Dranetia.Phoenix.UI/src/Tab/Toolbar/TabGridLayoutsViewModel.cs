/*
 * View model behind the grid layout popup. It exposes the workspace manager's predefined layouts
 * and applies a chosen one to a tab by sending a ChangeLayoutMessage for that tab's window. When
 * the new layout has fewer cells, it first asks the shutdown manager to close the extra cells.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Toolbar
{
    public class TabGridLayoutsViewModel : SeViewModelBase
    {private readonly IWorkspaceManager _workspaceManager;
        private readonly IShutdownManager _shutdownManager;
        private ObservableCollection<TabDefinitionModel> _gridLayouts;
        private TabDefinitionModel _selectedGridLayout;

        public TabGridLayoutsViewModel(IWorkspaceManager workspaceManager, IShutdownManager shutdownManager)
        {
            _workspaceManager = workspaceManager;
            _shutdownManager = shutdownManager;
        }

        /// <summary>
        /// Loaded lazily on first read. The empty collection is replaced through the setter in
        /// LoadPreDefinedGridLayouts, so callers get the workspace manager's own collection; if
        /// that is null, the next read tries again.
        /// </summary>
        public ObservableCollection<TabDefinitionModel> GridLayouts
        {
            get
            {
                if (_gridLayouts == null)
                {
                    _gridLayouts = new ObservableCollection<TabDefinitionModel>();
                    LoadPreDefinedGridLayouts();
                }
                
                return _gridLayouts;
            }
            set
            {
                _gridLayouts = value;
                NotifyPropertyChanged("GridLayouts");
            }
        }

        public TabDefinitionModel SelectedGridLayout
        {
            get
            {
                return _selectedGridLayout;
            }
            set
            {
                // Only process when the value changes.
                Set(ref _selectedGridLayout, value);
            }
        }

        /// <summary>
        /// A null model is ignored. For example, a tab with 6 cells switching to a 4-cell layout
        /// asks to close cells 5 and 6 (Skip(4)). A layout with as many cells or more is applied
        /// right away.
        /// </summary>
        public async Task HandleLayoutChanged(TabDefinitionModel model, TabViewModel parentTab)
        {
            if (model != null)
            {
                int newCellCount = model.Layout.Cells.Count;

                // Find any cells that may need closing as a result of this change
                if (newCellCount < parentTab.CellViewModels.Count())
                {
                    var exceedingCells = parentTab.CellViewModels.Skip(newCellCount).ToList();
                    
                    // The layout is applied in this callback only when the cells were closed.
                    await _shutdownManager.RequestClose(exceedingCells, success =>
                    {
                        if (success)
                        {
                            ChangeGridLayout(model, parentTab);
                        }
                    }, true);
                }
                else
                {
                    ChangeGridLayout(model, parentTab);
                }
            }
        }

        public void LoadPreDefinedGridLayouts()
        {
            GridLayouts = _workspaceManager.PredefinedLayoutDefinitions;
        }

        /// <summary>
        /// Records the choice as the selected layout, then sends the layout with the window that
        /// hosts the tab so the matching listener can rebuild the grid.
        /// </summary>
        private void ChangeGridLayout(TabDefinitionModel tabDefinitionModel, TabViewModel parentTab)
        {
            SelectedGridLayout = tabDefinitionModel;

            var window = _workspaceManager.GetWindow(parentTab.TabDefinition.Tab);
            Messenger.Default.Send(new ChangeLayoutMessage(SelectedGridLayout.Layout, window));
        }
    }
}
