/*
 * Finds the plugin-hosting cells behind a shutdown request. The request can be a single cell, a
 * list of cells, a tab, a tab container, a tab window, a list of tab windows or ShutdownOptions.
 * ExtractPlugins<T> branches on the runtime type and walks down window, container, tab and cell,
 * collecting each plugin cell whose ShutdownStatus is None and marking it ShuttingDown as it goes.
 * AnyPlugins<T> answers the same yes/no question without touching any status. A list of tab
 * windows or ShutdownOptions makes both scan every open TabWindow from the global window manager
 * instead of the given object, and both return already-completed Tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    public class PluginFinder : IPluginFinder
    {
        /// <summary>
        /// Lazy, so the window manager is only resolved the first time open windows are scanned.
        /// </summary>
        private readonly Lazy<IGlobalWindowManager> _lazyGlobalWindowManager;

        public PluginFinder(Lazy<IGlobalWindowManager> lazyGlobalWindowManager)
        {
            _lazyGlobalWindowManager = lazyGlobalWindowManager;
        }

        /// <summary>
        /// A cell that does not implement ICanShutdown counts as having no plugin.
        /// </summary>
        private bool HasPlugin(CellViewModelBase cell)
        {
            return HasPlugin(cell as ICanShutdown);
        }

        /// <summary>
        /// Null gives false; otherwise the object's own HasPlugin flag decides.
        /// </summary>
        private bool HasPlugin(ICanShutdown canShutdown)
        {
            if (canShutdown == null)
            {
                return false;
            }

            return canShutdown.HasPlugin;
        }

        /// <summary>
        /// Validate that a Cell has a plugin and it's not already shutting down.
        /// </summary>
        private ICanShutdown ExtractPlugins(ICanShutdown cell)
        {
            // Switching the status to ShuttingDown claims the cell, so a second extraction returns
            // null for as long as the status stays ShuttingDown, and the same cell is not handed
            // out twice.
            if (HasPlugin(cell) && cell.ShutdownStatus == PhxShutdownStatus.None)
            {
                cell.ShutdownStatus = PhxShutdownStatus.ShuttingDown;

                return cell;
            }

            Log.Warn("Cell has been or is shutting down.");
            // Null tells every caller to skip this cell.
            return null;
        }

        private ICanShutdown ExtractPlugins(CellViewModelBase cell)
        {
            // Cells that are not ICanShutdown yield null before the status check, so they are
            // skipped without the warning.
            return cell is ICanShutdown ? ExtractPlugins(cell as ICanShutdown) : null;
        }

        /// <summary>
        /// Appends to the caller's list and returns that same list, so all the nested overloads
        /// fill one accumulator; a container with two tabs of three plugin cells each ends with six
        /// entries.
        /// </summary>
        private List<ICanShutdown> ExtractPlugins(IEnumerable<CellViewModelBase> cells, List<ICanShutdown> plugins)
        {
            foreach (var cell in cells)
            {
                var plugin = ExtractPlugins(cell);
                if (plugin != null)
                {
                    plugins.Add(plugin);
                }
            }

            return plugins;
        }

        private List<ICanShutdown> ExtractPlugins(TabViewModel tvm, List<ICanShutdown> plugins)
        {
            return ExtractPlugins(tvm.CellViewModels, plugins);
        }

        /// <summary>
        /// Only tabs that are concrete TabViewModel are searched; other tab kinds in the container
        /// are passed over.
        /// </summary>
        private List<ICanShutdown> ExtractPlugins(TabContainerViewModelBase tcvm, List<ICanShutdown> plugins)
        {
            foreach (var tvm in tcvm.TabViewModels.OfType<TabViewModel>())
            {
                ExtractPlugins(tvm, plugins);
            }

            return plugins;
        }

        private List<ICanShutdown> ExtractPlugins(TabWindowViewModel twvm, List<ICanShutdown> plugins)
        {
            return ExtractPlugins(twvm.TabCVM, plugins);
        }

        /// <summary>
        /// Ignores which window triggered the request and gathers plugin cells from every currently
        /// open tab window.
        /// </summary>
        private List<ICanShutdown> GetPluginCellsInOpenedWindows(List<ICanShutdown> plugins)
        {
            var tabWindowViewModels = GetDataContextForOpenWindows();
            foreach (var viewModel in tabWindowViewModels)
            {
                ExtractPlugins(viewModel, plugins);
            }

            return plugins;
        }

        /// <summary>
        /// The current shutdown task contains the window, cell, or a list of cell to shutdown. ExtractPlugins returns a list of valid ICanShutdown objects.
        /// </summary>
        public Task<IList<ICanShutdown>> ExtractPlugins<T>(T pluginContainer)
        {
            // Starts empty, so a request that matches a branch but holds no plugins, such as a
            // list of Windows, returns an empty list rather than null.
            List<ICanShutdown> plugins = new List<ICanShutdown>();

            // An ICanShutdown with a plugin is handled directly; one without a plugin goes on to
            // the remaining type checks.
            if (HasPlugin(pluginContainer as ICanShutdown))
            {
                //pluginContainer is a Cell
                var plugin = ExtractPlugins(pluginContainer as ICanShutdown);
                if (plugin != null)
                {
                    plugins.Add(plugin);
                }
            }
            else if (pluginContainer is List<CellViewModelBase>)
            {
                //pluginContainer is a List of Cells
                plugins = ExtractPlugins(pluginContainer as IList<CellViewModelBase>, plugins);
            }
            else if (pluginContainer is TabViewModel)
            {
                Log.Debug("Processing request to close a Tab View Model.");
                plugins = ExtractPlugins(pluginContainer as TabViewModel, plugins);
            }
            else if (pluginContainer is TabContainerViewModel)
            {
                Log.Debug("Processing request to close a TabContainerViewModel.");
                // Matched on the concrete TabContainerViewModel, then handed to the overload that
                // takes TabContainerViewModelBase.
                plugins = ExtractPlugins(pluginContainer as TabContainerViewModel, plugins);
            }
            else if (pluginContainer is TabWindowViewModel)
            {
                plugins = ExtractPlugins(pluginContainer as TabWindowViewModel, plugins);
            }
            else if (pluginContainer is List<Window>) //Windows connot be shut down, don't continue here
            {
                // Because it is tested before the IList branch, a List<Window> always ends here
                // with no plugins, whatever IsListOf would say.
                Log.Debug("Processing request to close a list of Windows");
            }
            else if (pluginContainer is IList && (pluginContainer as IList).IsListOf(typeof(TabWindow)))
            {
                Log.Debug("Processing request to close a list of TabWindows");

                // The list's own items are not read; every open tab window is scanned instead.
                plugins = GetPluginCellsInOpenedWindows(plugins);
            }
            else if (pluginContainer is ShutdownOptions)
            {
                Log.Debug("Processing a request to Logout or Shutdown.");

                // Logout and full shutdown both cover all plugin cells in all open windows.
                plugins = GetPluginCellsInOpenedWindows(plugins);
            }
            else
            {
                // Any other type is a caller error and surfaces as an exception rather than an
                // empty result.
                Log.Warn("Invalid Shutdown Type.");
                throw new ArgumentException("Shutdown Object type is invalid.");
            }

            Log.DebugFormat1("{0} plugins found.", plugins?.Count ?? 0);
            // The work above is synchronous; the Task is already complete when returned.
            return Task.FromResult((IList<ICanShutdown>)plugins);
        }

        /// <summary>
        /// Read-only counterpart to ExtractPlugins: ShutdownStatus is neither checked nor changed,
        /// so a cell already shutting down still counts as a plugin here.
        /// </summary>
        public Task<bool> AnyPlugins<T>(T pluginContainer)
        {
            return Task.FromResult(AnyPluginsInternal(pluginContainer));
        }

        private bool AnyPluginsInternal<T>(T pluginContainer)
        {
            if (HasPlugin(pluginContainer as ICanShutdown))
            {
                // 'pluginContainer' is a plugin.
                return true;
            }

            // Case order matters: a non-plugin cell is caught before the tab cases, and the
            // specific List<CellViewModelBase> case comes before the general IList, so a cell list
            // is never treated as a window list.
            switch (pluginContainer)
            {
                case CellViewModelBase _:
                    // 'pluginContainer' is a non-plugin cell.
                    return false;

                case List<CellViewModelBase> cellList:
                    // 'pluginContainer' is a list of cells.
                    return cellList.Any(x => HasPlugin(x));

                // A tab that supports plugins answers through ContainsPlugin; otherwise a
                // cell-capable tab is searched cell by cell, and a tab with neither capability
                // gives false.
                case TabViewModelBase tab:
                    // 'pluginContainer' is a tab.
                    return tab.Capabilities.Plugins.IsSupported
                        ? tab.Capabilities.Plugins.ContainsPlugin()
                        : tab.Capabilities.Cells.IsSupported && tab.Capabilities.Cells.CellViewModels.Any(x => HasPlugin(x));

                // Like extraction, only TabViewModel tabs are examined, by their cells rather than
                // through Capabilities.
                case TabContainerViewModel tabContainer:
                    // 'pluginContainer' is a tab container.
                    return tabContainer.TabViewModels.OfType<TabViewModel>()
                        .Any(tvm => tvm.CellViewModels.Any(x => HasPlugin(x)));

                case TabWindowViewModel tabWindow:
                    // 'pluginContainer' is a tab window.
                    return tabWindow.TabCVM.TabViewModels.OfType<TabViewModel>()
                        .Any(tvm => tvm.CellViewModels.Any(x => HasPlugin(x)));

                case IList windowList:
                    // 'pluginContainer' is a list; only a list of tab windows can hold plugins.
                    return windowList.IsListOf(typeof(TabWindow)) && DoesPluginExistInOpenedWindow();

                case ShutdownOptions _:
                    return DoesPluginExistInOpenedWindow();

                default:
                    // Same rejection as ExtractPlugins for unsupported types.
                    throw new ArgumentException("Shutdown Object type is invalid");
            }
        }

        private bool DoesPluginExistInOpenedWindow()
        {
            var tabWindowViewModels = GetDataContextForOpenWindows();
            // Any() stops at the first plugin cell found, so the scan ends early on a hit.
            return tabWindowViewModels.Any(wsvms => wsvms.TabCVM.TabViewModels.OfType<TabViewModel>().Any(cvms => cvms.CellViewModels.Any(x => HasPlugin(x))));
        }

        private List<TabWindowViewModel> GetDataContextForOpenWindows()
        {
            // DataContext is a WPF dependency property bound to its window's thread, which is why
            // each read goes through DispatchIfNeeded. Windows whose DataContext is not a
            // TabWindowViewModel are dropped, and ToList takes a snapshot.
            return _lazyGlobalWindowManager.Value.GetOpenedWindows<TabWindow>()
                .Select(tabWindow => tabWindow.DispatchIfNeeded(() => tabWindow.DataContext as TabWindowViewModel)).Where(viewModel => viewModel != null).ToList();
        }
    }
}
