// Stand-in for the video management server's client SDK (Dranetia.Serenity): the answer of a system to acknowledging or silencing an event.
namespace Dranetia.Serenity.Interfaces
{
    public class EventPostResult
    {
        public bool Success { get; set; }
        public ISerEvent UpdatedEvent { get; set; }
    }
}
