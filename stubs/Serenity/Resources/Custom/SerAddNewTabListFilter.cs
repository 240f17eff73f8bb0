// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the new-tab list.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerAddNewTabListFilter : ISerAddNewTabListFilter
    {
        public string FilterText { get; set; }
    }
}
