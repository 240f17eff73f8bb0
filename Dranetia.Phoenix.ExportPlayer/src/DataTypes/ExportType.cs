namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// Decides how a clip is handled; Optera and Evolution types lead to re-export.
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// No type assigned
        /// </summary>
        None,

        /// <summary>
        /// Standard fixed cameras, no re-export required
        /// </summary>
        Default,

        /// <summary>
        /// Optera equipment, Optera clip types trigger re-export
        /// </summary>
        Optera,

        /// <summary>
        /// Evolution server index clip type, triggers re-export
        /// </summary>
        Evolution,

        /// <summary>
        /// Fisheye clip type
        /// </summary>
        Fisheye,

    }

    /// <summary>
    /// The integer values are stated explicitly, so they stay fixed if the members are reordered.
    /// </summary>
    public enum ReexportType
    {
        MP4 = 0,
        AVI = 1
    }
}
