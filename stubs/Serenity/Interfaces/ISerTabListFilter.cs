// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the tab list.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerTabListFilter
    {
        string FilterText { get; set; }
        int CategoryType { get; set; }
        int TabMode { get; set; }
    }
}
