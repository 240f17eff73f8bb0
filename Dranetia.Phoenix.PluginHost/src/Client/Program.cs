using CommandLine;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// The plugin container process that the host starts for each plugin (and for discovery).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return Parser.Default.ParseArguments<CommandLineOptions>(args).MapResult(
                options =>
                {
                    new PluginClient(options).Run();
                    return 0;
                },
                errors => 1);
        }
    }
}
