// Stand-in for the video management server's client SDK (Dranetia.Serenity): sent when a PTZ command went through again.
namespace Dranetia.Serenity.Messages
{
    public class PtzOkMessage
    {
        public bool Handled { get; set; }
    }
}
