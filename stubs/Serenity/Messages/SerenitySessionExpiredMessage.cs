// Stand-in for the video management server's client SDK (Dranetia.Serenity): SerenitySessionExpiredMessage.
namespace Dranetia.Serenity.Messages
{
    public class SerenitySessionExpiredMessage
    {
        /// <summary>
        /// The address of the system whose session expired.
        /// </summary>
        public string Host { get; set; }
    }
}
