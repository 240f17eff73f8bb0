// Stand-in for the video management server's client SDK (Dranetia.Serenity): sent when a user preference changed.
namespace Dranetia.Serenity.Resources.Custom.Messages
{
    public class UserPreferenceChangedMessage
    {
        public UserPreferenceChangedMessage(string userPreferenceName, object userPreferenceValue)
        {
            UserPreferenceName = userPreferenceName;
            UserPreferenceValue = userPreferenceValue;
        }

        public string UserPreferenceName { get; }
        public object UserPreferenceValue { get; }
    }
}
