using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Keeps the elements registered per data source ID and runs an update on each of them on the
    /// dispatcher.
    /// </summary>
    public class DataSourceModelUpdateHelper
    {
        private readonly IDispatcher _dispatcher;
        private readonly Dictionary<string, List<IDataSourceFrameworkElement>> _elementsByDataSourceID = new Dictionary<string, List<IDataSourceFrameworkElement>>();
        private readonly object _sync = new object();

        public DataSourceModelUpdateHelper(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void RegisterForUpdates(IDataSourceFrameworkElement source)
        {
            // An element with no model or no ID is not tracked, so registering it does nothing.
            var dataSourceID = source?.DataSourceModel?.DataSourceID;
            if (string.IsNullOrEmpty(dataSourceID))
            {
                return;
            }
            lock (_sync)
            {
                if (!_elementsByDataSourceID.TryGetValue(dataSourceID, out var elements))
                {
                    elements = new List<IDataSourceFrameworkElement>();
                    _elementsByDataSourceID.Add(dataSourceID, elements);
                }
                // Registering the same element twice keeps one entry, so each DoUpdates updates it
                // only once.
                if (!elements.Contains(source))
                {
                    elements.Add(source);
                }
            }
        }

        /// <summary>
        /// dataSourceID names the ID the element was registered under when its model has changed
        /// since; by default the model's current ID is used.
        /// </summary>
        public void UnregisterForUpdates(IDataSourceFrameworkElement source, string dataSourceID = null)
        {
            dataSourceID = dataSourceID ?? source?.DataSourceModel?.DataSourceID;
            if (string.IsNullOrEmpty(dataSourceID))
            {
                return;
            }
            lock (_sync)
            {
                if (_elementsByDataSourceID.TryGetValue(dataSourceID, out var elements))
                {
                    elements.Remove(source);
                    // An ID whose last element is gone is dropped, so the map holds only IDs that
                    // have elements.
                    if (elements.Count == 0)
                    {
                        _elementsByDataSourceID.Remove(dataSourceID);
                    }
                }
            }
        }

        public void DoUpdates(string dataSourceID, Action<IDataSourceFrameworkElement> update)
        {
            List<IDataSourceFrameworkElement> elements;
            lock (_sync)
            {
                if (dataSourceID == null || !_elementsByDataSourceID.TryGetValue(dataSourceID, out var registered))
                {
                    return;
                }
                // The copy is taken under the lock, so the dispatched loop never enumerates a list
                // that Register or Unregister is changing.
                elements = registered.ToList();
            }
            // The update runs later on the dispatcher, for the elements registered at the time of
            // this call. An element that unregisters before it runs is still updated.
            _dispatcher.Dispatch(() =>
            {
                foreach (var element in elements)
                {
                    update(element);
                }
            });
        }
    }
}
