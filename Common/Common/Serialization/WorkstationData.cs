using System;
using System.Reflection;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Common.Serialization
{
    /// <summary>
    /// What the client records about the workstation in WorkstationData.xml, for itself and for the communications service.
    /// </summary>
    public class WorkstationData
    {
        public WorkstationModeOption WorkstationMode { get; set; }

        /// <summary>
        /// The client program, which the communications service starts in shared display mode.
        /// </summary>
        public string AssemblyPath { get; set; }

        /// <summary>
        /// True when the user closed the client, which the communications service then doesn't start again.
        /// </summary>
        public bool DidUserInitiateShutdown { get; set; }

        /// <summary>
        /// When the client last went through the pushed events (UTC); later pushed events are still unseen.
        /// </summary>
        public DateTime LastLogoff { get; set; }

        /// <summary>
        /// The user asked not to be warned again that the Windows performance settings are not the optimal ones.
        /// </summary>
        public bool SuppressPerformanceWarning { get; set; }

        public void UpdateAssemblyPath()
        {
            AssemblyPath = Assembly.GetEntryAssembly()?.Location;
        }
    }
}
