// Stand-in for the video management server's client SDK (Dranetia.Serenity): CollaborationOption.
namespace Dranetia.Serenity.Resources.Custom
{
    public enum CollaborationOption
    {
        Collaborative,
        Follow,
        None,
        NotCollaborative
    }
}
