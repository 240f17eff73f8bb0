// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerReportTemplate.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerReportTemplate
    {
    }
}
