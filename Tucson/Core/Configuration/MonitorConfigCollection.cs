using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The settings of every monitor of the workstation; Clone copies each entry.
    /// </summary>
    public class MonitorConfigCollection : ObservableCollection<MonitorConfig>, ICloneable
    {
        public object Clone()
        {
            var clone = new MonitorConfigCollection();
            foreach (var config in this.Select(c => c.Clone()))
            {
                clone.Add(config);
            }
            return clone;
        }
    }
}
