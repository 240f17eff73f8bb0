// Stand-in for the video management server's client SDK (Dranetia.Serenity): the permissions a user may hold.
namespace Dranetia.Serenity.Interfaces
{
    public enum PermissionId
    {
        None
    }
}
