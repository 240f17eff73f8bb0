// Stand-in for the video management server's client SDK (Dranetia.Serenity): StreamProtocol.
namespace Dranetia.Serenity.Interfaces
{
    public enum StreamProtocol
    {
        Full,
        Jpeg,
        NetP2P,
        Reduced,
        Rtsp,
        Tcp,
        WebRTC,
        RTSP = Rtsp,
        Webrtc = WebRTC
    }
}
