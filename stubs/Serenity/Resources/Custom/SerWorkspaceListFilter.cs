// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the workspace list.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerWorkspaceListFilter : ISerWorkspaceListFilter
    {
        public string FilterText { get; set; }
        public int CategoryType { get; set; }
    }
}
