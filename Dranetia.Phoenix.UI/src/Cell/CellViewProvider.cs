using System;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Maps;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Provides the appropriate <seealso cref="UIElement"/> that corresponds to a given <seealso cref="CellViewModelBase"/>.
    /// </summary>
    public class CellViewProvider
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CellViewProvider()
        {
            // One empty view per provider, returned for every null, invalid or unmapped type, so
            // it is shared rather than rebuilt.
            DefaultView = new EmptyCellView();
        }

        /// <summary>
        /// Get the default presentation of a cell
        /// </summary>
        public UIElement DefaultView { get; }

        /// <summary>
        /// Retrieves the view the corresponds to the given view model type.
        /// </summary>
        /// <param name="viewModelType">Data type of the ViewModel.</param>
        /// <returns>The UI element corresponding to the <seealso cref="CellViewModelBase"/> instance. Will never return null.</returns>
        public UIElement GetCellView(Type viewModelType)
        {
            if (viewModelType == null)
            {
                return DefaultView;
            }

            // IsSubclassOf is false for CellViewModelBase itself, so the base type also falls back
            // to the default view.
            if (!viewModelType.IsSubclassOf(typeof(CellViewModelBase)))
            {
                Log.Error("viewModelType '" + viewModelType.FullName + "' must be a subclass of CellViewModelBase") ;

                return DefaultView;
            }

            UIElement retUIElement;

            if (viewModelType == typeof(VideoCellViewModel))
            {
                retUIElement = new VideoCellView();
            }
            else if (viewModelType == typeof(PluginCellViewModel))
            {
                retUIElement = new PluginCellView();
            }
            else if (viewModelType == typeof(OverlayPluginCellViewModel))
            {
                retUIElement = new VideoCellView();
            }
            else if (viewModelType == typeof(MapCellViewModel))
            {
                retUIElement = new MapCellView();
            }
            else
            {
                retUIElement = DefaultView;
            }

            return retUIElement;
        }
    }
}
