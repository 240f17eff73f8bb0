// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a stream may be reached (kept here because ISerMember hands it out).
using System;

namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// How a stream may be reached. The transport flags combine: allowing UDP also allows the TCP
    /// fallback, and allowing TCP also allows RTSP tunnelled over HTTP.
    /// </summary>
    [Flags]
    public enum ProtocolType
    {
        UnicastRtspOverUdp = 1,
        UnicastRtspOverTcp = 2,
        RTSPOverHTTP = 4,
        MulticastRTP = 8,
        RTPOverHTTPS = 16,
        Webrtc = 32,
        Rtsp = 64,
        File = 128,
        Export = 256,

        UdpUnicast = UnicastRtspOverUdp,
        TcpOnly = UnicastRtspOverTcp,
        UDP_RTP_RTSPOverHTTP = UnicastRtspOverUdp | RTSPOverHTTP,
        TCP_RTP = UnicastRtspOverTcp | RTSPOverHTTP,
        UDP_RTP = UnicastRtspOverUdp | TCP_RTP,
        AnySupported = UDP_RTP | MulticastRTP | RTPOverHTTPS,
        All = AnySupported | Webrtc
    }
}
