namespace MugshotPlugin
{
    /// <summary>
    /// The slideshow settings the host saves with a layout and hands back when it is reopened.
    /// </summary>
    public class PluginState
    {
        public bool ShowDateTime { get; set; }

        public bool ShowTitle { get; set; }

        public int HoldSeconds { get; set; }

        public string PictureDirectory { get; set; }

        public bool UseTransitions { get; set; }
    }
}
