using System;
using System.Collections.Generic;
using Dranetia.Phoenix.ExportPlayer.DataTypes;


namespace Dranetia.Phoenix.ExportPlayer.Services.App
{
    /// <summary>
    /// Launch settings supplied on startup, including whether the player runs standalone and shares
    /// a configuration manager port.
    /// </summary>
    public interface ILaunchParams
    {
        bool StandAloneMode { get; }

        /// <summary>
        /// The export name passed in, if not provided returns empty string
        /// </summary>
        string ExportName { get; }

        /// <summary>
        /// The export zip file creation time, only specified through the launch arguments
        /// </summary>
        DateTime ExportCreationTime { get; }

        List<ClipMetadata> Clips { get; }

        bool ShareCfgMgr { get; }

        ushort CfgMgrPort { get; }
    }
}
