namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The configuration of the workstation's TightVNC server, through which other workstations view its screens.
    /// </summary>
    public interface IVncConfigurationManager
    {
        bool IsViewerPasswordSet();

        /// <summary>
        /// Sets the server's viewer password and returns it encrypted for the workstation (DPAPI).
        /// </summary>
        byte[] SetClientPassword(string password);

        /// <summary>
        /// The server's viewer password encrypted for the workstation (DPAPI); empty when none is set.
        /// </summary>
        byte[] GetClientPassword();

        /// <summary>
        /// Sets the server's extra ports when they differ from the expected ones and restarts it; false when that failed.
        /// </summary>
        bool ReconcileExtraPortsConfiguration(string expectedExtraPortConfiguration);

        bool UseMirrorDriver { get; set; }

        bool CheckIsVncServiceRunning();

        string DecryptPassword(byte[] encryptedPassword);
    }
}
