using CommandLine;
using CommandLine.Text;
using System.Linq;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// These are the allowable switches to be passed in the Windows command line
    /// when the host spawns the plugin container.
    /// </summary>
    /// <remarks>
    /// The ID of the process (will be auto-generated and unique).
    /// The port which the IPC will register to and which will be read from by the Host (grpc process) - strongly typed int.
    /// The "discover" switch, indicating that the plugin host will discover available plugins, instead of providing a give plugin to load.
    /// The path to the plugin.
    /// The parent process ID of the host.
    /// Value flag to break-on-start into the debugger on the plugin side for debugging purposes.
    /// Value flag to pause when an error occurs.
    /// </remarks>
    public class CommandLineOptions
    {
        /// <summary>
        /// These names must match the switches the host passes when it spawns the container
        /// process.
        /// </summary>
        public const string UID = "uid";
        public const string PORT = "port";
        public const string DISCOVER = "discover";
        public const string PARENT_PID = "parentPid";
        public const string BREAK_ON_START = "breakOnStart";
        public const string PAUSE_ON_ERROR = "pauseOnError";
        public const string PLUGIN_PATH = "plugin";
        public const string USE_HARDWARE_RENDERING = "useHardwareRendering";

        [Option(UID, Required = true, HelpText = "Unique identifier for this instance.")]
        public string ID { get; set; } 

        [Option(PORT, Required = true, HelpText = "Port to use to communicate with the host.")]
        public int Port { get; set; }

        /// <summary>
        /// Discover is in the "core" mutually exclusive set, so the parser rejects it together with
        /// any other option in that set.
        /// </summary>
        [Option(DISCOVER, Required = false, Default = false,
            HelpText = "Discover available plugins and report back to the host.", SetName = "core")]
        public bool Discover { get; set; }

        [Option(PARENT_PID, Required = true, HelpText = "The process ID of the parent process.")]
        public int ParentPid { get; set; }
        
        [Option(BREAK_ON_START, Required = false, Default = false, HelpText = "Causes the program to break into the debugger on start.")]
        public bool BreakOnStart { get; set; }

        [Option(PAUSE_ON_ERROR, Required = false, Default = false, HelpText = "Pause the program when an error occurs.")]
        public bool PauseOnError { get; set; }

        [Option(PLUGIN_PATH, Required = false, HelpText = "Full path to the plugin binary that will be loaded.")]
        public string PluginPath { get; set; }

        [Option(USE_HARDWARE_RENDERING, Required = false, HelpText = "Allows a plugin to opt out of software rendering.")]
        public bool UseHardwareRendering { get; set; }

        /// <summary>
        /// Text shown when the arguments fail to parse or help is asked for, including the parse
        /// errors.
        /// </summary>
        public string GetUsage()
        {
            var result = new Parser().ParseArguments<CommandLineOptions>(new string[0]);
            return HelpText.AutoBuild(result,
                (HelpText current) => HelpText.DefaultParsingErrorsHandler(result, current), e => e);
        }

        public override string ToString()
        {
            // Only the plugin path and port are written out, which keeps the ID and parent PID out
            // of log lines.
            return $"PluginPath={PluginPath} {nameof(Port)}={Port} ";
        }
    }
}
