// Stand-in for the video management server's client SDK (Dranetia.Serenity): StreamProtocol.
namespace Dranetia.Serenity.Interfaces
{
    public enum StreamProtocol
    {
        Full,
        Jpeg,
        NetP2P,
        RTSP,
        Reduced,
        Rtsp,
        Tcp,
        WebRTC,
        Webrtc
    }
}
