// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the workspace list.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerWorkspaceListFilter
    {
        string FilterText { get; set; }
        int CategoryType { get; set; }
    }
}
