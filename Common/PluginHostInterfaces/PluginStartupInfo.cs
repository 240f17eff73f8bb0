namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// What the container needs to find and load a plugin, as discovery reports it.
    /// </summary>
    public class PluginStartupInfo
    {
        public string FullAssemblyPath { get; set; }

        public string AssemblyName { get; set; }

        public int Bits { get; set; }

        public string MainClass { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Key { get; set; }

        public string PluginID { get; set; }

        public bool IsOverlay { get; set; }

        public string Description { get; set; }

        public string Parameters { get; set; }
    }
}
