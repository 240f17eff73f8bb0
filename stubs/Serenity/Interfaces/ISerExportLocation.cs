// Stand-in for the video management server's client SDK (Dranetia.Serenity): where an export is written.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExportLocation
    {
        string Path { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
