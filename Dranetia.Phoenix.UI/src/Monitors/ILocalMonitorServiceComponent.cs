/*
 * Defines the lower-level component behind local monitor handling. Initialize is the only member
 * that receives the AsyncGate and the lock timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Monitors
{
    public interface ILocalMonitorServiceComponent
    {
        void Initialize(AsyncGate gate, TimeSpan lockTimeout);
        /// <summary>
        /// Unlike the service-level calls, this method takes a monitor number that cannot be null,
        /// and it returns whether the update succeeded.
        /// </summary>
        Task<bool> UpdateMonitorInternalAsync(int monitorNumber, LayoutType? cellLayout, bool maximizedCellChanged, int? maximizedCell);
        /// <summary>
        /// monitorNumber defaults to null.
        /// </summary>
        TabViewModelBase GetTabViewModelForMonitorNumber(int? monitorNumber = default);
        TabContainerViewModelBase GetTabContainerViewModelForMonitorNumber(int? monitorNumber);
        MonitorConfig GetMonitorConfigContainingWindow(Window window);
        MonitorConfig GetMonitorConfigForTabViewModel(TabViewModelBase tabViewModel);
        List<int?> GetMonitorNumbers();
        Task<bool> AcceptMonitorCellModification(int? monitorNumber);
    }
}
