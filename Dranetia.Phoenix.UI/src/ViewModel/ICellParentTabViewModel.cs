using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.FullScreen;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Maps;

namespace Dranetia.Phoenix.UI.ViewModel
{
    /// <summary>
    /// A Parent of subtabs (if those exist) that associates all Views and ViewModels
    /// to the appropriate Tab.
    /// </summary>
    public interface ICellParentTabViewModel
    {
        /// <summary>
        /// Identifies this tab view model for routing and lookup.
        /// </summary>
        Guid TabViewModelId { get; }

        /// <summary>
        /// Holds the tab definition model for the selected subtab.
        /// </summary>
        ITabDefinitionModel TabDefinition { get; } //Tab Model - Tab definition - Selected SubTab

        /// <summary>
        /// When this is false, callers must not replace, drop or reorder cells.
        /// </summary>
        bool UserCanChangeCells { get; }

        /// <summary>The layout applied to this view model.</summary>
        ISerCellGridDefinition CurrentLayout { get; }

        /// <summary>All of the cell view models in this view model.</summary>
        IReadOnlyList<CellViewModelBase> CellViewModels { get; }

        /// <summary>
        /// Getter/Setter for Cell ViewModel that's maximized against this parent tab
        /// </summary>
        CellMaximizedModel CellMaximizedInfo { get; set; }

        /// <summary>
        /// Determines if the drag object can be dropped on the current cell.
        /// </summary>
        bool CanDrop(IDataObject dragObject);

        /// <summary>
        /// For a cell, Drop the source onto the target (this "ViewModel")
        /// </summary>
        bool Drop(IDataObject dragObject);

        /// <summary>
        /// Gets the Index of the cell within the cell layout
        /// Returns -1 if cell not found
        /// </summary>
        int LayoutIndexOfCell(ISerCell cellInfo);

        /// <summary>
        /// Holds the video quality applied to this tab's cells.
        /// </summary>
        VideoQuality VideoQuality { get; }

        /// <summary>
        /// Holds the aspect ratio mode applied to this tab's cells.
        /// </summary>
        VideoAspectRatioMode VideoAspectRatio { get; }

        /// <summary>
        /// Holds the tab mode view model attached to this tab.
        /// </summary>
        TabModeViewModel TabModeViewModel { get; }

        /// <summary>
        /// Replaces the cell at a layout index. The index follows the same numbering as
        /// LayoutIndexOfCell, where -1 means the cell was not found. Check for -1 before passing a
        /// value here.
        /// </summary>
        void ReplaceCellAtIndex(CellViewModelBase replacementCell, int index);

        /// <summary>
        /// Tells all Cells to push their Cell info to be saved 
        /// </summary>
        /// <param name="isCollabTabOrder">This flag is to send a message even if there are no changes to the Cell Order</param>
        void ProcessSendCollabTabNotification(bool isCollabTabOrder = false);

        /// <summary>To load a video to the corresponding data source list.</summary>
        /// <param name="parameter">Data source action callup parameter</param>
        Task LoadVideo(LoadVideoParameter parameter);

        /// <summary>
        /// When this is true, cells are laid out with no gap between them.
        /// </summary>
        bool CollapseSpaceBetweenCells { get; }

        /// <summary>
        /// Replaces the given cell with a map built from mapInfo.
        /// </summary>
        Task LoadMap(CellViewModelBase cellToReplace, IMapStartInfo mapInfo);
    }
}
