/*
 * Menu-item models for analytics overlay toggles in a cell's context menu. The first constructor
 * picks one boolean overlay flag on the cell context-menu helper according to the overlay type. It
 * seeds IsChecked from that flag and registers a property observer that updates IsChecked when the
 * flag changes. The second constructor takes no helper and passes an optional getIsChecked
 * function to the base instead.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.DataTypes.Overlays;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class AnalyticsOverlaySubMenuItemModel : MenuItemModel
    {
        /// <summary>
        /// Keeps a reference to the observer for as long as this item lives; it stays null when the
        /// overlay type has no matching case.
        /// </summary>
        private readonly PropertyObserver<ICellContextMenuHelper> _videoCellVmObserver;

        /// <summary>
        /// isVisible is called once to give the base its initial visibility, and the function
        /// itself is also passed on. A null helper throws ArgumentNullException with no parameter
        /// name before anything else runs.
        /// </summary>
        public AnalyticsOverlaySubMenuItemModel(ICellContextMenuHelper cellContextMenuHelper, string header,
            TombstoneOverlay overlayType,
            Func<bool> isVisible, ICommand command, bool staysOpenOnClick = true) : base(header, isVisible(),
            MenuItemGroup.Core, command, true, isVisible, staysOpenOnClick)
        {
            if (cellContextMenuHelper == null)
            {
                throw new ArgumentNullException();
            }

            // Each case ties one overlay type to one helper flag, for example
            // Analytics_Vsc_Motions to ShowAnalyticsDrawingDataOverlay. The handler is registered
            // first and the flag is then read directly. As a result, IsChecked starts with the
            // current value and the handler updates it when the observer reports that flag
            // changing.
            switch (overlayType)
            {
                case TombstoneOverlay.Analytics_Gims_PersonNames:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowSimpleMotionOverlay,
                                vm => IsChecked = vm.ShowSimpleMotionOverlay);
                    IsChecked = cellContextMenuHelper.ShowSimpleMotionOverlay;
                    break;
                case TombstoneOverlay.Analytics_Vsc_Motions:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowAnalyticsDrawingDataOverlay,
                                vm => IsChecked = vm.ShowAnalyticsDrawingDataOverlay);
                    IsChecked = cellContextMenuHelper.ShowAnalyticsDrawingDataOverlay;
                    break;
                case TombstoneOverlay.Analytics_Vsc_Bounding_box:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowAdvancedAnalyticsBoundingBoxes,
                                vm => IsChecked = vm.ShowAdvancedAnalyticsBoundingBoxes);
                    IsChecked = cellContextMenuHelper.ShowAdvancedAnalyticsBoundingBoxes;
                    break;
                case TombstoneOverlay.Analytics_Vsc_Line_Crossing:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowAdvancedAnalyticsCountingLines,
                                vm => IsChecked = vm.ShowAdvancedAnalyticsCountingLines);
                    IsChecked = cellContextMenuHelper.ShowAdvancedAnalyticsCountingLines;
                    break;
                case TombstoneOverlay.Analytics_Vsc_Area_Intrusion:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowAdvancedAnalyticsDetectionZones,
                                vm => IsChecked = vm.ShowAdvancedAnalyticsDetectionZones);
                    IsChecked = cellContextMenuHelper.ShowAdvancedAnalyticsDetectionZones;
                    break;
                case TombstoneOverlay.Analytics_Vsc_Cross_Count:
                    _videoCellVmObserver =
                        new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                            .RegisterHandler(cellVm => cellVm.ShowAdvancedAnalyticsCountingLineCounts,
                                vm => IsChecked = vm.ShowAdvancedAnalyticsCountingLineCounts);
                    IsChecked = cellContextMenuHelper.ShowAdvancedAnalyticsCountingLineCounts;
                    break;
                // Object classification, and any overlay value without a case, registers no
                // observer and leaves IsChecked at whatever the base constructor set.
                case TombstoneOverlay.Analytics_Vsc_Object_Classification:
                    break;
            }
        }

        /// <summary>
        /// Variant without a helper: the checked state comes from the optional getIsChecked
        /// function handed to the base, and null is passed through when it is omitted.
        /// </summary>
        public AnalyticsOverlaySubMenuItemModel(string header, Func<bool> isVisible, ICommand command,
            bool staysOpenOnClick = true, Func<bool> getIsChecked = null)
            : base(header, isVisible(), MenuItemGroup.Core, command, true, isVisible,
                staysOpenOnClick, getIsChecked)
        {
        }
    }
}
