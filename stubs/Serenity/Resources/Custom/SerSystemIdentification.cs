// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a client names a system it connects to (saved in its settings).
namespace Dranetia.Serenity.Resources.Custom
{
    public class SerSystemIdentification
    {
        public string ServerAddress { get; set; }
        public int ServerPort { get; set; }
    }
}
