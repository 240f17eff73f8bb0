// Stand-in for the video management server's client SDK (Dranetia.Serenity): CollaborationOption.
namespace Dranetia.Serenity.Resources.Custom
{
    /// <summary>
    /// Whether a tab is collaborative; a tab is not unless it is made so.
    /// </summary>
    public enum CollaborationOption
    {
        None,
        Collaborative,
        Follow,
        NotCollaborative = None
    }
}
