using System.IO;

namespace Dranetia.Phoenix.UI.Resources
{
    /// <summary>
    /// The client's embedded sounds.
    /// </summary>
    public static class Sounds
    {
        /// <summary>
        /// The default alert sound (a fresh stream over the embedded AlertSound.wav).
        /// </summary>
        public static UnmanagedMemoryStream AlertSound =>
            (UnmanagedMemoryStream)typeof(Sounds).Assembly.GetManifestResourceStream("Dranetia.Phoenix.UI.Resources.AlertSound.wav");
    }
}
