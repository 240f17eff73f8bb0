namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// Something with a text for people to read.
    /// </summary>
    public interface IUserFriendlyString
    {
        string ToUserFriendlyString();
    }
}
