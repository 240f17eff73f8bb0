namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// How a monitor's video is produced: drawn by this workstation, or by a decoder reached over
    /// the network, a remote shared display or the plug-in container.
    /// </summary>
    public enum ConnectionOption
    {
        Direct,
        SoftwareDecoding,
        Network,
        RemoteSharedDisplay,
        Container,
        CompletelyConfigured
    }
}
