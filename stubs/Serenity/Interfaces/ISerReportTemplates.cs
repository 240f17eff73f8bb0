// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerReportTemplates.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerReportTemplates
    {
    }
}
