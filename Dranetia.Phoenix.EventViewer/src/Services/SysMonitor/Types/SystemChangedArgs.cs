/*
 * Carries one poll's result to OnSystemsChanged handlers: ConnectedSystems is the full host list,
 * the other three are the differences. The collections are stored as passed, and private setters
 * leave only the constructor to assign them.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.EventViewer.Services.SysMonitor.Types
{
    internal class SystemChangedArgs
    {
        public ICollection<SystemInfo> ConnectedSystems { get; private set; }

        public ICollection<SystemInfo> AddedSystems { get; private set; }

        public ICollection<SystemInfo> RemovedSystems { get; private set; }

        public ICollection<SystemInfo> ChangedSystems { get; private set; }

        public SystemChangedArgs(ICollection<SystemInfo> connected, ICollection<SystemInfo> added, ICollection<SystemInfo> removed, ICollection<SystemInfo> changed)
        {
            ConnectedSystems = connected;
            AddedSystems = added;
            RemovedSystems = removed;
            ChangedSystems = changed;
        }
    }
}
