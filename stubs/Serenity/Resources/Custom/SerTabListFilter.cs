// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the tab list.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerTabListFilter : ISerTabListFilter
    {
        public string FilterText { get; set; }
        public int CategoryType { get; set; }
        public int TabMode { get; set; }
    }
}
