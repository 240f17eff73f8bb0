// Stand-in for the video management server's client SDK (Dranetia.Serenity): the filter of the new-tab list.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAddNewTabListFilter
    {
        string FilterText { get; set; }
    }
}
