// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerMultiview.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMultiview
    {
        System.Collections.Generic.IList<ISerUserInfo> UserInfo { get; }
    }
}
