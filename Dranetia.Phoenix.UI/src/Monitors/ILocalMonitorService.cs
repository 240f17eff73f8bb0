/*
 * Defines how the monitors local to this machine are managed, each identified by a nullable
 * monitor number. A monitor number, a tab view model or a WPF Window can be mapped to its
 * MonitorConfig. A monitor number can also be mapped to its tab view models and its screen Rect.
 * The contract also checks whether a number is local, validates the local setup asynchronously,
 * and applies edits to cells and monitors.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Monitors
{
    public interface ILocalMonitorService
    {
        Task<List<string>> GetMonitorIdsAsync();
        Task<bool> ValidateLocalMonitorConfiguration();
        /// <summary>
        /// forceAcceptance defaults to false.
        /// </summary>
        Task HandleModifyCellAsync(int? monitorNumber, MonitorCellModifiedModel monitorCellModifiedModel, bool forceAcceptance = false);
        /// <summary>
        /// Both the old and the new monitor number are passed, so this call can renumber a monitor.
        /// The nullable types allow a null layout and a null maximized cell.
        /// </summary>
        Task HandleModifyMonitorAsync(int? oldMonitorNumber, int? newMonitorNumber, string monitorName, LayoutType? cellLayout, bool maximizedCellChanged, int? maximizedCell);
        TabContainerViewModelBase GetTabContainerViewModelForMonitorNumber(int? monitorNumber);
        void PublishSerMonitorLayoutUpdate(TabViewModelBase tabViewModelBase);
        MonitorConfig GetMonitorConfigForMonitorNumber(int? monitorNumber);
        Rect GetRectForMonitorNumber(int? monitorNumber);
        TabViewModelBase GetTabViewModelForMonitorNumber(int? monitorNumber);
        bool IsLocalMonitor(int? monitorNumber);
        MonitorConfig GetMonitorConfigForTabViewModel(TabViewModelBase tabViewModel);
        MonitorConfig GetMonitorConfigForWindow(Window window);
    }
}
