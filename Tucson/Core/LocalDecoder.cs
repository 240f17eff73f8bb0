namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// The local decoder process that ships beside the client.
    /// </summary>
    public static class LocalDecoder
    {
        /// <summary>
        /// Folder of the decoder's programs, under the client's folder.
        /// </summary>
        public const string LocalDecoderPath = "LocalDecoder";
    }
}
