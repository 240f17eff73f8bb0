namespace Dranetia.Phoenix.Common.Audio
{
    public static class AudioHelper
    {
        /// <summary>
        /// The file extension (with its dot) for an audio content type such as "audio/wav", or
        /// null when the type is not a known audio type.
        /// </summary>
        public static string ContentTypeToFileExtension(string contentType)
        {
            switch (contentType?.Split(';')[0].Trim().ToLowerInvariant())
            {
                case "audio/wav":
                case "audio/wave":
                case "audio/x-wav":
                case "audio/vnd.wave":
                    return ".wav";
                case "audio/mpeg":
                case "audio/mp3":
                    return ".mp3";
                case "audio/x-ms-wma":
                    return ".wma";
                default:
                    return null;
            }
        }
    }
}
