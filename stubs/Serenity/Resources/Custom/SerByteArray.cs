// Stand-in for the video management server's client SDK (Dranetia.Serenity): binary content (such as a situation's sound) and its type.
namespace Dranetia.Serenity.Resources.Custom
{
    public class SerByteArray
    {
        public SerByteArray(byte[] bytes, string contentType)
        {
            Bytes = bytes;
            ContentType = contentType;
        }

        public byte[] Bytes { get; }
        public string ContentType { get; }
    }
}
