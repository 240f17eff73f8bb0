using System;
using System.IO;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;

namespace Dranetia.Phoenix.ExportPlayer.Services.App
{
    /// <summary>
    /// launch params passed to the executable when running in
    /// reexport mode 
    /// this is pretty much only used when reexporting EXEs
    /// it is not expected that these params will be used anytime else
    /// </summary>
    public class LaunchParams : ILaunchParams
    {
        /// <summary>
        /// we'll use this as an indicator of when we are ready to show - stand alone and not in reexport mode 
        /// or we are reexporting the vxplayer and we have what we need to load the export
        /// </summary>
        public bool StandAloneMode { get; private set; } = true;

        /// <summary>
        /// Null or no args means stand-alone. Three or four args means reexport. Any other count
        /// throws.
        /// </summary>
        public LaunchParams(string[] commandLineArgs, IClipFileParser parser)
        {
            if ((commandLineArgs?.Length == 3) || (commandLineArgs?.Length == 4))
            {
                StandAloneMode = false;

                ExportName = commandLineArgs[0];

                // passed in as string
                // from server as ISO 8601 with TimeZone - note they will be sent down as the browser's timezone 
                // as we are clients that are supposed to honor the browwser's timezone any time we do a DateTime.Parse
                // the result will be local time as interpretted by the browser's local time setting
                // "1987-03-03T12:00:00-07:30"
                ExportCreationTime = DateTime.Parse(commandLineArgs[1]);

                // File info (with path) for the mkv or extracted export .m3u file
                string exportFile = commandLineArgs[2];

                FileInfo exportFileInfo = new FileInfo(exportFile);

                var task = parser.Open(exportFileInfo);
                // Blocks the constructor until parsing finishes; a faulted task throws an
                // AggregateException from Wait.
                task.Wait();

                if (task.Exception != null)
                {
                    throw task.Exception;
                }

                Clips = parser.Clips;

                // A fourth argument means the config manager is shared on that port.
                ShareCfgMgr = (commandLineArgs?.Length == 4);

                if (ShareCfgMgr)
                {
                    // Throws unless the text is an integer from 0 to 65535.
                    CfgMgrPort = Convert.ToUInt16(commandLineArgs[3]);
                }
            }
            else if (commandLineArgs != null && commandLineArgs.Length > 0)
            {
                throw new Exception("Unexpected number of command-line arguments");
            }
        }

        public string ExportName { get; private set; }

        public DateTime ExportCreationTime { get; private set; }

        public System.Collections.Generic.List<Dranetia.Phoenix.ExportPlayer.DataTypes.ClipMetadata> Clips { get; private set; }

        public bool ShareCfgMgr { get; private set; }

        public ushort CfgMgrPort { get; private set; }
    }
}
