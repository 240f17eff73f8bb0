namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// File and process names for the export player; the exe name carries a wildcard for matching
    /// in a file search.
    /// </summary>
    public static class ExportConstants
    {
        public const string EXPORT_PLAYER_PATH = @"VideoXpert Player";
        public const string EXPORT_PLAYER_PROCESS_NAME = @"VideoXpert VxPlayer";
        public const string EXPORT_PLAYER_EXE = @"VideoXpert VxPlayer SFX*.exe";
        /// <summary>
        /// Streaming player path empty means no subfolder is added.
        /// </summary>
        public const string EXPORT_STREAMING_PLAYER_PATH = @"";
        public const string EXPORT_STREAMING_PLAYER_EXE = @"VideoXpert VxPlayer.exe";
    }

    /// <summary>
    /// Enum describing what the current state of the export dialog is
    /// </summary>
    public enum StartExportDialogViewMode
    {
        /// <summary>
        /// Active state - the user hasn't clicked any buttons yet, so we allow them to confirm or cancel the download
        /// </summary>
        CONFIRMATION,

        /// <summary>
        /// Success state - we couldn't find a local player and instead download a portable one
        /// </summary>
        EXPORT_SUCCESS,

        /// <summary>
        /// Error state - there was a problem starting the download
        /// </summary>
        EXPORT_FAILED
    }

    /// <summary>
    /// Options for downloading the export 
    /// </summary>
    public enum DownloadExportOption
    {
        /// <summary>
        /// Pass this to execute the method without downloading a player
        /// </summary>
        DownloadExportOnly,

        /// <summary>
        /// Pass this to execute the method and download a player
        /// </summary>
        DownloadExportWithPlayer
    }
}
